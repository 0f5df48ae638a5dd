/*
 * A layer entry with a color, an on flag and a line type.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableLayer)]
	[DxfSubClass(DxfSubclassMarker.Layer)]
	public class Layer : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableLayer;

		public override string SubclassMarker => DxfSubclassMarker.Layer;

		/// <summary>
		/// Starts at color index 7.
		/// </summary>
		public Color Color { get; set; } = new Color(7);

		/// <summary>
		/// False when the layer is off.
		/// </summary>
		public bool IsOn { get; set; } = true;

		/// <summary>
		/// Null until set. At build time the template uses the handle's entry, or else an entry
		/// found or created by the read name or by the continuous name.
		/// </summary>
		public LineType LineType { get; set; }
	}
}
