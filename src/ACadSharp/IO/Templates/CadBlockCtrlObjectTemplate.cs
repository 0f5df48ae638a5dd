using ACadSharp.Tables;
using ACadSharp.Tables.Collections;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// The block records table, whose first entries are model and paper space.
	/// </summary>
	internal class CadBlockCtrlObjectTemplate : CadTableTemplate<BlockRecord>
	{
		public ulong? ModelSpaceHandle { get; set; }

		public ulong? PaperSpaceHandle { get; set; }

		public CadBlockCtrlObjectTemplate(BlockRecordsTable table) : base(table)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			this.addEntry(builder, this.ModelSpaceHandle);
			this.addEntry(builder, this.PaperSpaceHandle);

			base.build(builder);
		}
	}
}
