/*
 * After the layer and line type links, sets the dimension's drawing block and its style from their
 * handles. When a lookup fails, that property is left as it was and nothing is reported.
 */
using ACadSharp.Entities;
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadDimensionTemplate : CadEntityTemplate
	{
		/// <summary>
		/// The block record that draws the dimension.
		/// </summary>
		public ulong? BlockHandle { get; set; }

		public ulong? StyleHandle { get; set; }

		public CadDimensionTemplate(Dimension dimension) : base(dimension)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			Dimension dimension = (Dimension)this.CadObject;

			if (builder.TryGetCadObject(this.BlockHandle, out BlockRecord block))
			{
				dimension.Block = block;
			}

			if (builder.TryGetCadObject(this.StyleHandle, out DimensionStyle style))
			{
				dimension.Style = style;
			}
		}
	}
}
