/*
 * Table of line types, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class LineTypesTable : Table<LineType>
	{
		public override string ObjectName => DxfFileToken.TableLinetype;
	}
}
