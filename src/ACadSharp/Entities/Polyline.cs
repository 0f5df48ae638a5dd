/*
 * Generic POLYLINE base: T fixes the vertex kind each subclass holds, while flags, widths,
 * elevation, thickness and normal are shared by all of them.
 */
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A POLYLINE with vertices of type T; Seqend closes the vertex list.
	/// </summary>
	public abstract class Polyline<T> : Entity, IPolyline
		where T : Entity, IVertex
	{
		public override string ObjectName => DxfFileToken.EntityPolyline;

		public PolylineFlags Flags { get; set; }

		public double Elevation { get; set; }

		public double Thickness { get; set; }

		public double StartWidth { get; set; }

		public double EndWidth { get; set; }

		public XYZ Normal { get; set; } = XYZ.AxisZ;

		public SmoothSurfaceType SmoothSurface { get; set; }

		/// <summary>
		/// Created in the constructor; each vertex added gets this polyline as its owner.
		/// </summary>
		public CadObjectCollection<T> Vertices { get; }

		/// <summary>
		/// Kept apart from Vertices and set separately.
		/// </summary>
		public Seqend Seqend { get; set; }

		protected Polyline()
		{
			this.Vertices = new CadObjectCollection<T>(this);
		}
	}
}
