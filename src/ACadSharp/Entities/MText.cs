using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Multiline text; BackgroundScale is the fill border as a factor of the text height.
	/// </summary>
	[DxfName(DxfFileToken.EntityMText)]
	[DxfSubClass(DxfSubclassMarker.MText)]
	public class MText : Entity
	{
		public override string ObjectName => DxfFileToken.EntityMText;

		public override string SubclassMarker => DxfSubclassMarker.MText;

		public XYZ InsertPoint { get; set; }

		public double Height { get; set; }

		public string Value { get; set; }

		public BackgroundFillFlags BackgroundFillFlags { get; set; }

		public Color BackgroundColor { get; set; }

		public double BackgroundScale { get; set; } = 1.5;
	}
}
