/*
 * Models a non-graphical object that carries sun and shadow settings; its attributes and overrides
 * report the same DXF object name and subclass marker.
 */
using ACadSharp.Attributes;
using CSMath;

namespace ACadSharp.Objects
{
	[DxfSubClass(DxfSubclassMarker.Sun)]
	[DxfName(DxfFileToken.ObjectSun)]
	public class Sun : NonGraphicalObject
	{
		public override string ObjectName => DxfFileToken.ObjectSun;

		public override string SubclassMarker => DxfSubclassMarker.Sun;

		public override ObjectType ObjectType => ObjectType.UNLISTED;

		public int ClassVersion { get; set; }
		public bool IsOn { get; set;}
		public Color Color { get; set; }
		public double Intensity { get; set; }
		public bool HasShadow { get; set; }
		public int JulianDay { get; set; }
		public int Milliseconds { get; set; }
		public bool IsDaylightSavings { get; set; }
		public int ShadowType { get; set; }
		public short ShadowMapSize{ get ; set; }
		public byte ShadowSoftness { get; set;}
		/// <summary>
		/// The parameterless constructor does no setup, so numeric and boolean settings start at
		/// zero or false.
		/// </summary>
		public Sun() : base()
		{
			
		}
	}
}
