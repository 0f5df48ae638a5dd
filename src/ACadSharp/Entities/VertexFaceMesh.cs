using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A point of a polyface mesh.
	/// </summary>
	[DxfName(DxfFileToken.EntityVertex)]
	[DxfSubClass(DxfSubclassMarker.PolyfaceMeshVertex)]
	public class VertexFaceMesh : Vertex
	{
		public override string SubclassMarker => DxfSubclassMarker.PolyfaceMeshVertex;
	}
}
