/*
 * Table of block records, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class BlockRecordsTable : Table<BlockRecord>
	{
		public override string ObjectName => DxfFileToken.TableBlockRecord;
	}
}
