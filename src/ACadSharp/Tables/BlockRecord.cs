using ACadSharp.Attributes;
using ACadSharp.Blocks;
using ACadSharp.Entities;

namespace ACadSharp.Tables
{
	/// <summary>
	/// A block: its begin and end entities and the entities it holds. Model and paper space are
	/// block records too.
	/// </summary>
	[DxfName(DxfFileToken.TableBlockRecord)]
	[DxfSubClass(DxfSubclassMarker.BlockRecord)]
	public class BlockRecord : TableEntry
	{
		public const string ModelSpaceName = "*Model_Space";

		public const string PaperSpaceName = "*Paper_Space";

		public override string ObjectName => DxfFileToken.TableBlockRecord;

		public override string SubclassMarker => DxfSubclassMarker.BlockRecord;

		/// <summary>
		/// The block type flags, kept in the entry's flags.
		/// </summary>
		public new BlockTypeFlags Flags
		{
			get { return (BlockTypeFlags)base.Flags; }
			set { base.Flags = (StandardFlags)value; }
		}

		/// <summary>
		/// The BLOCK entity, which holds the base point.
		/// </summary>
		public Block BlockEntity { get; internal set; }

		public BlockEnd BlockEnd { get; internal set; }

		public CadObjectCollection<Entity> Entities { get; }

		public BlockRecord()
		{
			this.BlockEntity = new Block(this);
			this.BlockEnd = new BlockEnd(this);
			this.Entities = new CadObjectCollection<Entity>(this);
		}

		public BlockRecord(string name) : this()
		{
			this.Name = name;
		}
	}
}
