/*
 * Models a POINT by its location, with a thickness, a normal and a rotation.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityPoint)]
	[DxfSubClass(DxfSubclassMarker.Point)]
	public class Point : Entity
	{
		public override string ObjectName => DxfFileToken.EntityPoint;

		public override string SubclassMarker => DxfSubclassMarker.Point;

		public XYZ Location { get; set; }

		public double Thickness { get; set; }

		/// <summary>
		/// Defaults to the world Z axis.
		/// </summary>
		public XYZ Normal { get; set; } = XYZ.AxisZ;

		public double Rotation { get; set; }
	}
}
