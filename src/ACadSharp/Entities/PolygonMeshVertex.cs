/*
 * Mesh vertex that differs from the base Vertex only in its subclass marker.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityVertex)]
	[DxfSubClass(DxfSubclassMarker.PolygonMeshVertex)]
	public class PolygonMeshVertex : Vertex
	{
		public override string SubclassMarker => DxfSubclassMarker.PolygonMeshVertex;
	}
}
