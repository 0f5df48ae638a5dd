/*
 * A named view: its size, center, camera direction, target and clipping, stored as given.
 */
using CSMath;
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableView)]
	[DxfSubClass(DxfSubclassMarker.View)]
	public class View : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableView;

		public override string SubclassMarker => DxfSubclassMarker.View;

		public double Height { get; set; }

		public XY Center { get; set; }

		public double Width { get; set; }

		/// <summary>
		/// The direction starts as AxisZ and the lens length as 50, the same defaults a viewport
		/// entry uses. The height, width and clipping distances start at 0.
		/// </summary>
		public XYZ Direction { get; set; } = XYZ.AxisZ;

		public XYZ Target { get; set; }

		public ViewModeType ViewMode { get; set; }

		public double LensLength { get; set; } = 50;

		public double FrontClipping { get; set; }

		public double BackClipping { get; set; }

		/// <summary>
		/// The twist angle.
		/// </summary>
		public double Angle { get; set; }
	}
}
