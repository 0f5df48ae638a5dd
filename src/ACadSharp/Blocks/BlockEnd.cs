using ACadSharp.Attributes;
using ACadSharp.Entities;
using ACadSharp.Tables;

namespace ACadSharp.Blocks
{
	/// <summary>
	/// The ENDBLK entity that closes a block record's entities.
	/// </summary>
	[DxfName(DxfFileToken.EndBlock)]
	[DxfSubClass(DxfSubclassMarker.BlockEnd)]
	public class BlockEnd : Entity
	{
		public override string ObjectName => DxfFileToken.EndBlock;

		public override string SubclassMarker => DxfSubclassMarker.BlockEnd;

		public BlockEnd(BlockRecord record)
		{
			this.Owner = record;
		}
	}
}
