/*
 * Marks a VERTEX with the Vertex3D subclass marker and adds no fields of its own.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityVertex)]
	[DxfSubClass(DxfSubclassMarker.Vertex3D)]
	public class Vertex3D : Vertex
	{
		public override string SubclassMarker => DxfSubclassMarker.Vertex3D;
	}
}
