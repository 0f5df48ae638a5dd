/*
 * Diameter dimension adding a vertex point and a leader length; its DXF name stays DIMENSION.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.DiametricDimension)]
	public class DimensionDiameter : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.DiametricDimension;

		public XYZ AngleVertex { get; set; }

		public double LeaderLength { get; set; }
	}
}
