/*
 * Wraps an XYZ vector as an extended data record, tagged with the world X displacement code.
 */
using CSMath;

namespace ACadSharp.XData
{
	public class ExtendedDataDisplacement : ExtendedDataRecord<XYZ>
	{
		public ExtendedDataDisplacement(XYZ value) : base(DxfCode.ExtendedDataWorldXDisp, value)
		{
		}
	}
}
