/*
 * Wraps a double as an extended data record, tagged with the real group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataReal : ExtendedDataRecord<double>
	{
		public ExtendedDataReal(double value) : base(DxfCode.ExtendedDataReal, value)
		{
		}
	}
}
