/*
 * Aligned dimension between two points, with a rotation for its extension lines; DimensionLinear
 * derives from it.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityDimension)]
	[DxfSubClass(DxfSubclassMarker.AlignedDimension)]
	public class DimensionAligned : Dimension
	{
		public override string SubclassMarker => DxfSubclassMarker.AlignedDimension;

		public XYZ FirstPoint { get; set; }

		public XYZ SecondPoint { get; set; }

		public double ExtLineRotation { get; set; }
	}
}
