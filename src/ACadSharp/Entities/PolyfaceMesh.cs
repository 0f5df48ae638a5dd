using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A polyface mesh: Vertices holds the points, Faces the face records that index them.
	/// </summary>
	[DxfName(DxfFileToken.EntityPolyline)]
	[DxfSubClass(DxfSubclassMarker.PolyfaceMesh)]
	public class PolyfaceMesh : Polyline<VertexFaceMesh>
	{
		public override string SubclassMarker => DxfSubclassMarker.PolyfaceMesh;

		public CadObjectCollection<VertexFaceRecord> Faces { get; }

		public PolyfaceMesh()
		{
			this.Faces = new CadObjectCollection<VertexFaceRecord>(this);
		}
	}
}
