/*
 * A text style entry: font files, heights, width factor, slant and mirroring. Its flags are the
 * entry's standard flags read as style flags.
 */
using ACadSharp.Entities;
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableStyle)]
	[DxfSubClass(DxfSubclassMarker.TextStyle)]
	public class TextStyle : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableStyle;

		public override string SubclassMarker => DxfSubclassMarker.TextStyle;

		/// <summary>
		/// The style flags, kept in the entry's flags.
		/// </summary>
		public new StyleFlags Flags
		{
			// Both casts work on one stored value, so setting IsShape here shows in the base
			// Flags.
			get { return (StyleFlags)base.Flags; }
			set { base.Flags = (StandardFlags)value; }
		}

		public double Height { get; set; }

		/// <summary>
		/// The width factor starts at 1, while both heights and the oblique angle start at 0.
		/// </summary>
		public double Width { get; set; } = 1;

		public double ObliqueAngle { get; set; }

		public TextMirrorFlag MirrorFlag { get; set; }

		public double LastHeight { get; set; }

		public string Filename { get; set; }

		public string BigFontFilename { get; set; }
	}
}
