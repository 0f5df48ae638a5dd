/*
 * 2D polyline holding Vertex2D vertices under the 2D polyline marker.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityPolyline)]
	[DxfSubClass(DxfSubclassMarker.Polyline)]
	public class Polyline2D : Polyline<Vertex2D>
	{
		public override string SubclassMarker => DxfSubclassMarker.Polyline;
	}
}
