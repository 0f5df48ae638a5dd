/*
 * Ordinate dimension holding a feature location and a leader endpoint; its DXF name stays
 * DIMENSION.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.OrdinateDimension)]
	public class DimensionOrdinate : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.OrdinateDimension;

		public XYZ FeatureLocation { get; set; }

		public XYZ LeaderEndpoint { get; set; }
	}
}
