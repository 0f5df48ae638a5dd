/*
 * 3D polyline holding Vertex3D vertices under the 3D polyline marker.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityPolyline)]
	[DxfSubClass(DxfSubclassMarker.Polyline3d)]
	public class Polyline3D : Polyline<Vertex3D>
	{
		public override string SubclassMarker => DxfSubclassMarker.Polyline3d;
	}
}
