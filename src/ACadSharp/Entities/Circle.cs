/*
 * Models a CIRCLE by center, radius, thickness and normal; Arc derives from it and adds the start
 * and end angles.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityCircle)]
	[DxfSubClass(DxfSubclassMarker.Circle)]
	public class Circle : Entity
	{
		public override string ObjectName => DxfFileToken.EntityCircle;

		public override string SubclassMarker => DxfSubclassMarker.Circle;

		public XYZ Center { get; set; }

		public double Radius { get; set; }

		public double Thickness { get; set; }

		/// <summary>
		/// Defaults to the world Z axis, so the circle lies in the XY plane unless set.
		/// </summary>
		public XYZ Normal { get; set; } = XYZ.AxisZ;
	}
}
