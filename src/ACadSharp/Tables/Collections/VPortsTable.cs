/*
 * Table of viewport entries, named by its entries' token.
 */
namespace ACadSharp.Tables.Collections
{
	public class VPortsTable : Table<VPort>
	{
		public override string ObjectName => DxfFileToken.TableVport;
	}
}
