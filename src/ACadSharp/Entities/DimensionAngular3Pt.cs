/*
 * Angle dimension given by a vertex and two points; it keeps the DIMENSION name and changes only
 * the marker.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.Angular3PointDimension)]
	public class DimensionAngular3Pt : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.Angular3PointDimension;

		public XYZ FirstPoint { get; set; }

		public XYZ SecondPoint { get; set; }

		public XYZ AngleVertex { get; set; }
	}
}
