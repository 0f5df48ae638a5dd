/*
 * Marks a VERTEX with the Vertex2D subclass marker and adds no fields of its own.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityVertex)]
	[DxfSubClass(DxfSubclassMarker.Vertex2D)]
	public class Vertex2D : Vertex
	{
		public override string SubclassMarker => DxfSubclassMarker.Vertex2D;
	}
}
