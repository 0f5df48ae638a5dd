/*
 * Radius dimension with the same two extra fields as the diameter dimension; only its marker
 * differs.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.RadialDimension)]
	public class DimensionRadius : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.RadialDimension;

		public XYZ AngleVertex { get; set; }

		public double LeaderLength { get; set; }
	}
}
