/*
 * After the common entity links, copies the viewport id read from the file onto the viewport.
 */
using ACadSharp.Entities;

namespace ACadSharp.IO.Templates
{
	internal class CadViewportTemplate : CadEntityTemplate
	{
		public short ViewportId { get; set; }

		public CadViewportTemplate(Viewport viewport) : base(viewport)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			((Viewport)this.CadObject).Id = this.ViewportId;
		}
	}
}
