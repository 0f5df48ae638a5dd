using ACadSharp.Attributes;
using ACadSharp.Entities;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Blocks
{
	/// <summary>
	/// The BLOCK entity that opens a block record's entities; its owner is that record.
	/// </summary>
	[DxfName(DxfFileToken.Block)]
	[DxfSubClass(DxfSubclassMarker.BlockBegin)]
	public class Block : Entity
	{
		public override string ObjectName => DxfFileToken.Block;

		public override string SubclassMarker => DxfSubclassMarker.BlockBegin;

		public XYZ BasePoint { get; set; }

		/// <summary>
		/// Path of the referenced drawing when the block is an external reference.
		/// </summary>
		public string XRefPath { get; set; }

		public Block(BlockRecord record)
		{
			this.Owner = record;
		}
	}
}
