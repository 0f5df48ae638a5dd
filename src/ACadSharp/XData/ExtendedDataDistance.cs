/*
 * Wraps a double as an extended data record, tagged with the distance group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataDistance : ExtendedDataRecord<double>
	{
		public ExtendedDataDistance(double value) : base(DxfCode.ExtendedDataDist, value)
		{
		}
	}
}
