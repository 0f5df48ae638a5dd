/*
 * Builds an insert after the entity links. It sets the block, then appends the attributes in the
 * order of the owned handles, then attaches the closing sequence end.
 */
using ACadSharp.Entities;
using ACadSharp.Tables;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// An insert; the objects it owns are its attributes.
	/// </summary>
	internal class CadInsertTemplate : CadEntityTemplate, ICadOwnerTemplate
	{
		public ulong? BlockHeaderHandle { get; set; }

		public ulong? SeqendHandle { get; set; }

		public List<ulong> OwnedObjectsHandlers { get; } = new List<ulong>();

		public CadInsertTemplate(Insert insert) : base(insert)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			Insert insert = (Insert)this.CadObject;

			if (builder.TryGetCadObject(this.BlockHeaderHandle, out BlockRecord block))
			{
				insert.Block = block;
			}
			else
			{
				// A missing block is only reported; the build goes on and the insert's block is
				// left as it was.
				builder.Notify($"Block of the insert {insert.Handle:X} not found", NotificationType.Warning);
			}

			foreach (ulong handle in this.OwnedObjectsHandlers)
			{
				// An owned handle that resolves to no attribute is skipped without a report.
				if (builder.TryGetCadObject(handle, out AttributeEntity attribute))
				{
					insert.Attributes.Add(attribute);
				}
			}

			if (builder.TryGetCadObject(this.SeqendHandle, out Seqend seqend))
			{
				insert.Seqend = seqend;
				// The insert becomes the owner of the sequence end here.
				seqend.Owner = insert;
			}
		}
	}
}
