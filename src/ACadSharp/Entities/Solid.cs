using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A filled triangle or quadrilateral; pre-R13 TRACE records are read as solids too.
	/// </summary>
	[DxfName(DxfFileToken.EntitySolid)]
	[DxfSubClass(DxfSubclassMarker.Trace)]
	public class Solid : Entity
	{
		public override string ObjectName => DxfFileToken.EntitySolid;

		public override string SubclassMarker => DxfSubclassMarker.Trace;

		public XYZ FirstCorner { get; set; }

		public XYZ SecondCorner { get; set; }

		public XYZ ThirdCorner { get; set; }

		public XYZ FourthCorner { get; set; }

		public double Thickness { get; set; }

		public XYZ Normal { get; set; } = XYZ.AxisZ;
	}
}
