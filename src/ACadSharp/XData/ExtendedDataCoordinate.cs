/*
 * Wraps an XYZ point as an extended data record, tagged with the X coordinate group code.
 */
using CSMath;

namespace ACadSharp.XData
{
	public class ExtendedDataCoordinate : ExtendedDataRecord<XYZ>
	{
		public ExtendedDataCoordinate(XYZ value) : base(DxfCode.ExtendedDataXCoordinate, value)
		{
		}
	}
}
