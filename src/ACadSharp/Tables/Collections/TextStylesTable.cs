/*
 * Table of text styles, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class TextStylesTable : Table<TextStyle>
	{
		public override string ObjectName => DxfFileToken.TableStyle;
	}
}
