/*
 * Holds a VIEWPORT entity's center, width, height and short id, written under the Viewport
 * subclass marker, with no behavior of its own.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityViewport)]
	[DxfSubClass(DxfSubclassMarker.Viewport)]
	public class Viewport : Entity
	{
		public override string ObjectName => DxfFileToken.EntityViewport;

		public override string SubclassMarker => DxfSubclassMarker.Viewport;

		public XYZ Center { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public short Id { get; set; }
	}
}
