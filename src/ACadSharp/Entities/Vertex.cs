using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Base of the VERTEX records; CurveTangent is the curve-fit tangent direction.
	/// </summary>
	public abstract class Vertex : Entity, IVertex
	{
		public override string ObjectName => DxfFileToken.EntityVertex;

		public XYZ Location { get; set; }

		public double StartWidth { get; set; }

		public double EndWidth { get; set; }

		public double Bulge { get; set; }

		public VertexFlags Flags { get; set; }

		public double CurveTangent { get; set; }
	}
}
