/*
 * Copies the shape index onto the shape and links its text style by handle.
 */
using ACadSharp.Entities;
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadShapeTemplate : CadEntityTemplate
	{
		public ushort ShapeIndex { get; set; }

		/// <summary>
		/// The text style entry of the shape file.
		/// </summary>
		public ulong? ShapeFileHandle { get; set; }

		public CadShapeTemplate(Shape shape) : base(shape)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			Shape shape = (Shape)this.CadObject;
			// The index is set even when no style resolves, in which case the style is left as it
			// was.
			shape.ShapeIndex = this.ShapeIndex;

			if (builder.TryGetCadObject(this.ShapeFileHandle, out TextStyle style))
			{
				shape.ShapeStyle = style;
			}
		}
	}
}
