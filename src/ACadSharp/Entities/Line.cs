/*
 * Models a LINE between two points, with an optional thickness and the normal of its plane.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityLine)]
	[DxfSubClass(DxfSubclassMarker.Line)]
	public class Line : Entity
	{
		public override string ObjectName => DxfFileToken.EntityLine;

		public override string SubclassMarker => DxfSubclassMarker.Line;

		public XYZ StartPoint { get; set; }

		public XYZ EndPoint { get; set; }

		public double Thickness { get; set; }

		/// <summary>
		/// Defaults to the world Z axis.
		/// </summary>
		public XYZ Normal { get; set; } = XYZ.AxisZ;
	}
}
