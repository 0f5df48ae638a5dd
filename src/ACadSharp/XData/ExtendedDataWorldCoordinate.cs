/*
 * Wraps an XYZ point as an extended data record, tagged with the world X coordinate code.
 */
using CSMath;

namespace ACadSharp.XData
{
	public class ExtendedDataWorldCoordinate : ExtendedDataRecord<XYZ>
	{
		public ExtendedDataWorldCoordinate(XYZ value) : base(DxfCode.ExtendedDataWorldXCoordinate, value)
		{
		}
	}
}
