/*
 * Table of views, named by the same token as each view.
 */
namespace ACadSharp.Tables.Collections
{
	public class ViewsTable : Table<View>
	{
		public override string ObjectName => DxfFileToken.TableView;
	}
}
