/*
 * Angle dimension between two lines, given by their points, a vertex and an arc point; it changes
 * only the subclass marker.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.Angular2LineDimension)]
	public class DimensionAngular2Line : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.Angular2LineDimension;

		public XYZ FirstPoint { get; set; }

		public XYZ SecondPoint { get; set; }

		public XYZ AngleVertex { get; set; }

		public XYZ DimensionArc { get; set; }
	}
}
