/*
 * Table of dimension styles, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class DimensionStylesTable : Table<DimensionStyle>
	{
		public override string ObjectName => DxfFileToken.TableDimstyle;
	}
}
