/*
 * Wraps an unsigned 64-bit number as an extended data record, tagged with the handle group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataHandle : ExtendedDataRecord<ulong>
	{
		public ExtendedDataHandle(ulong value) : base(DxfCode.ExtendedDataHandle, value)
		{
		}
	}
}
