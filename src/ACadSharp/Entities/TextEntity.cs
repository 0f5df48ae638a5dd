/*
 * Models single-line TEXT and is the base of AttributeBase, so attributes and attribute
 * definitions inherit these fields and override only their name and marker.
 */
using ACadSharp.Attributes;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A single line of text (TEXT).
	/// </summary>
	[DxfName(DxfFileToken.EntityText)]
	[DxfSubClass(DxfSubclassMarker.Text)]
	public class TextEntity : Entity
	{
		public override string ObjectName => DxfFileToken.EntityText;

		public override string SubclassMarker => DxfSubclassMarker.Text;

		public XYZ InsertPoint { get; set; }

		public double Height { get; set; }

		public string Value { get; set; }

		public double Thickness { get; set; }

		public double Rotation { get; set; }

		/// <summary>
		/// Defaults to 1, while the other numbers default to 0.
		/// </summary>
		public double WidthFactor { get; set; } = 1.0;

		public double ObliqueAngle { get; set; }

		public TextStyle Style { get; set; }

		public TextMirrorFlag Mirror { get; set; }

		public TextHorizontalAlignment HorizontalAlignment { get; set; }

		/// <summary>
		/// Extra point kept with the alignments; both alignment enums and Mirror get their values
		/// through casts.
		/// </summary>
		public XYZ AlignmentPoint { get; set; }

		public XYZ Normal { get; set; } = XYZ.AxisZ;

		public TextVerticalAlignmentType VerticalAlignment { get; set; }
	}
}
