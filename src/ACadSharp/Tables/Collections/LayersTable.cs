/*
 * Table of layers, named by the same token as each layer.
 */
namespace ACadSharp.Tables.Collections
{
	public class LayersTable : Table<Layer>
	{
		public override string ObjectName => DxfFileToken.TableLayer;
	}
}
