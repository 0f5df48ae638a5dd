/*
 * Wraps a boolean as an extended data record, tagged with the control string group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataControlString : ExtendedDataRecord<bool>
	{
		public ExtendedDataControlString(bool value) : base(DxfCode.ExtendedDataControlString, value)
		{
		}
	}
}
