/*
 * A named coordinate system, given by an origin and two axes.
 */
using CSMath;
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableUcs)]
	[DxfSubClass(DxfSubclassMarker.UCS)]
	public class UCS : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableUcs;

		public override string SubclassMarker => DxfSubclassMarker.UCS;

		public XYZ Origin { get; set; }

		/// <summary>
		/// The axes start as the world X axis (1, 0, 0) and Y axis (0, 1, 0).
		/// </summary>
		public XYZ XAxis { get; set; } = new XYZ(1, 0, 0);

		public XYZ YAxis { get; set; } = new XYZ(0, 1, 0);
	}
}
