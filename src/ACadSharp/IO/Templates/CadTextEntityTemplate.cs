/*
 * Links a text entity's style by handle after the layer and line type links. An unresolved handle
 * leaves the style unchanged.
 */
using ACadSharp.Entities;
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadTextEntityTemplate : CadEntityTemplate
	{
		public ulong? StyleHandle { get; set; }

		public CadTextEntityTemplate(TextEntity text) : base(text)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			if (builder.TryGetCadObject(this.StyleHandle, out TextStyle style))
			{
				((TextEntity)this.CadObject).Style = style;
			}
		}
	}
}
