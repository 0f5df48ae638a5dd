/*
 * Table of coordinate systems, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class UCSTable : Table<UCS>
	{
		public override string ObjectName => DxfFileToken.TableUcs;
	}
}
