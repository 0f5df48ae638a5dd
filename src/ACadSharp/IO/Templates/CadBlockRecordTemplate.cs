using ACadSharp.Entities;
using ACadSharp.Tables;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// A block record; the objects it owns are its entities, in the order they were read.
	/// </summary>
	internal class CadBlockRecordTemplate : CadTableEntryTemplate<BlockRecord>, ICadOwnerTemplate
	{
		public ulong? BeginBlockHandle { get; set; }

		public ulong? EndBlockHandle { get; set; }

		public List<ulong> OwnedObjectsHandlers { get; } = new List<ulong>();

		public CadBlockRecordTemplate(BlockRecord blockRecord) : base(blockRecord)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			foreach (ulong handle in this.OwnedObjectsHandlers)
			{
				if (builder.TryGetCadObject(handle, out Entity entity))
				{
					this.CadObject.Entities.Add(entity);
				}
			}
		}
	}
}
