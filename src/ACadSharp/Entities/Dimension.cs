using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Base of the dimensions; Flags holds the type in its low bits and more flags above them, and
	/// Block is the anonymous block that draws the dimension.
	/// </summary>
	public abstract class Dimension : Entity
	{
		public override string ObjectName => DxfFileToken.EntityDimension;

		public override string SubclassMarker => DxfSubclassMarker.Dimension;

		public DimensionType Flags { get; set; }

		public XYZ DefinitionPoint { get; set; }

		public XYZ TextMiddlePoint { get; set; }

		public XYZ InsertionPoint { get; set; }

		public string Text { get; set; }

		public double TextRotation { get; set; }

		public XYZ Normal { get; set; } = XYZ.AxisZ;

		public BlockRecord Block { get; set; }

		public DimensionStyle Style { get; set; }
	}
}
