/*
 * A viewport table entry. It holds the view window, camera, clipping, snap and grid settings as
 * plain properties, each with a default.
 */
using CSMath;
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableVport)]
	[DxfSubClass(DxfSubclassMarker.VPort)]
	public class VPort : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableVport;

		public override string SubclassMarker => DxfSubclassMarker.VPort;

		public XY BottomLeft { get; set; }

		/// <summary>
		/// The window spans from the bottom-left corner to (1, 1) at the start.
		/// </summary>
		public XY TopRight { get; set; } = new XY(1, 1);

		public XYZ Target { get; set; }

		/// <summary>
		/// The view direction starts along AxisZ, with a view height of 10 and an aspect ratio of
		/// 1.
		/// </summary>
		public XYZ Direction { get; set; } = XYZ.AxisZ;

		public double TwistAngle { get; set; }

		public double ViewHeight { get; set; } = 10;

		public XY Center { get; set; }

		public double AspectRatio { get; set; } = 1;

		/// <summary>
		/// The lens length starts at 50 and the circle zoom at 100.
		/// </summary>
		public double LensLength { get; set; } = 50;

		public double FrontClippingPlane { get; set; }

		public double BackClippingPlane { get; set; }

		public ViewModeType ViewMode { get; set; }

		public short CircleZoomPercent { get; set; } = 100;

		public bool SnapOn { get; set; }

		public bool ShowGrid { get; set; }

		public bool IsometricSnap { get; set; }

		public short SnapIsoPair { get; set; }

		public double SnapRotation { get; set; }

		public XY SnapBasePoint { get; set; }

		/// <summary>
		/// Snap and grid spacing both start at 0.5 in each direction.
		/// </summary>
		public XY SnapSpacing { get; set; } = new XY(0.5, 0.5);

		public XY GridSpacing { get; set; } = new XY(0.5, 0.5);
	}
}
