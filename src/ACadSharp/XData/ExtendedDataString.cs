/*
 * Wraps a string as an extended data record, tagged with the ASCII string group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataString : ExtendedDataRecord<string>
	{
		public ExtendedDataString(string value) : base(DxfCode.ExtendedDataAsciiString, value)
		{
		}
	}
}
