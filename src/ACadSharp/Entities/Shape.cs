using ACadSharp.Attributes;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A shape from a shape file; ShapeStyle is the STYLE entry that names the file.
	/// </summary>
	[DxfName(DxfFileToken.EntityShape)]
	[DxfSubClass(DxfSubclassMarker.Shape)]
	public class Shape : Entity
	{
		public override string ObjectName => DxfFileToken.EntityShape;

		public override string SubclassMarker => DxfSubclassMarker.Shape;

		public XYZ InsertionPoint { get; set; }

		public double Size { get; set; }

		public double Thickness { get; set; }

		public double Rotation { get; set; }

		public double RelativeXScale { get; set; } = 1.0;

		public double ObliqueAngle { get; set; }

		public ushort ShapeIndex { get; set; }

		public TextStyle ShapeStyle { get; set; }
	}
}
