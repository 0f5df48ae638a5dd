/*
 * Wraps a double as an extended data record, tagged with the scale group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataScale : ExtendedDataRecord<double>
	{
		public ExtendedDataScale(double value) : base(DxfCode.ExtendedDataScale, value)
		{
		}
	}
}
