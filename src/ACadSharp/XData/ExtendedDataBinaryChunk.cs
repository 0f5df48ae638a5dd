/*
 * Wraps a byte array as an extended data record, tagged with the binary chunk group code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataBinaryChunk : ExtendedDataRecord<byte[]>
	{
		public ExtendedDataBinaryChunk(byte[] value) : base(DxfCode.ExtendedDataBinaryChunk, value)
		{
		}
	}
}
