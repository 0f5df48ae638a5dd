/*
 * Keeps the arrow block names of a dimension style. After the common build, it looks them up by
 * name among the document's block records.
 */
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadDimensionStyleTemplate : CadTableEntryTemplate<DimensionStyle>
	{
		/// <summary>
		/// Name of the block record drawing the first arrow, null for the default arrow.
		/// </summary>
		public string DIMBLK1_Name { get; set; }

		public string DIMBLK2_Name { get; set; }

		public CadDimensionStyleTemplate(DimensionStyle dimensionStyle) : base(dimensionStyle)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			this.CadObject.DimArrow1 = this.getBlock(builder, this.DIMBLK1_Name);
			this.CadObject.DimArrow2 = this.getBlock(builder, this.DIMBLK2_Name);
		}

		private BlockRecord getBlock(CadDocumentBuilder builder, string name)
		{
			// A null name keeps the default arrow and reports nothing.
			if (name == null)
				return null;

			// A missing name is reported, and the null that the lookup leaves is still returned,
			// so that arrow ends up unset.
			if (!builder.DocumentToBuild.BlockRecords.TryGetValue(name, out BlockRecord block))
			{
				builder.Notify($"Arrow block {name} of the dimension style {this.CadObject.Name} not found", NotificationType.Warning);
			}

			return block;
		}
	}
}
