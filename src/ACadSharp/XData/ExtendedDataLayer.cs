/*
 * Wraps an unsigned 64-bit number as an extended data record, tagged with the layer name group
 * code.
 */
namespace ACadSharp.XData
{
	public class ExtendedDataLayer : ExtendedDataRecord<ulong>
	{
		public ExtendedDataLayer(ulong value) : base(DxfCode.ExtendedDataLayerName, value)
		{
		}
	}
}
