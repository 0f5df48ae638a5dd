/*
 * Table of application ids, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class AppIdsTable : Table<AppId>
	{
		public override string ObjectName => DxfFileToken.TableAppId;
	}
}
