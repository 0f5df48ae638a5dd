using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A circle arc; the angles are in radians, counter-clockwise from start to end.
	/// </summary>
	[DxfName(DxfFileToken.EntityArc)]
	[DxfSubClass(DxfSubclassMarker.Arc)]
	public class Arc : Circle
	{
		public override string ObjectName => DxfFileToken.EntityArc;

		public override string SubclassMarker => DxfSubclassMarker.Arc;

		public double StartAngle { get; set; }

		public double EndAngle { get; set; }
	}
}
