/*
 * Holds 3D coordinates as mutable doubles; AxisZ is the default Normal of the planar entities.
 */
namespace CSMath
{
	/// <summary>
	/// A 3D point or vector.
	/// </summary>
	public struct XYZ
	{
		public static readonly XYZ Zero = new XYZ(0, 0, 0);

		public static readonly XYZ AxisZ = new XYZ(0, 0, 1);

		public double X { get; set; }

		public double Y { get; set; }

		public double Z { get; set; }

		public XYZ(double x, double y, double z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}
	}
}
