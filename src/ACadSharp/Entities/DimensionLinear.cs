/*
 * Rotated linear dimension: the aligned dimension's points plus a Rotation, under its own marker.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.LinearDimension)]
	public class DimensionLinear : DimensionAligned
	{
		public override string SubclassMarker => DxfSubclassMarker.LinearDimension;

		public double Rotation { get; set; }
	}
}
