/*
 * Wraps an XYZ vector as an extended data record, tagged with the world X direction code.
 */
using CSMath;

namespace ACadSharp.XData
{
	public class ExtendedDataDirection : ExtendedDataRecord<XYZ>
	{
		public ExtendedDataDirection(XYZ value) : base(DxfCode.ExtendedDataWorldXDir, value)
		{
		}
	}
}
