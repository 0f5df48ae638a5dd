/*
 * Models a 3DFACE by four corners and a mask of its invisible edges.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityFace3D)]
	[DxfSubClass(DxfSubclassMarker.Face3d)]
	public class Face3D : Entity
	{
		public override string ObjectName => DxfFileToken.EntityFace3D;

		public override string SubclassMarker => DxfSubclassMarker.Face3d;

		public XYZ FirstCorner { get; set; }

		public XYZ SecondCorner { get; set; }

		public XYZ ThirdCorner { get; set; }

		public XYZ FourthCorner { get; set; }

		/// <summary>
		/// Its enum declares no members, so flag values come in through casts.
		/// </summary>
		public InvisibleEdgeFlags Flags { get; set; }
	}
}
