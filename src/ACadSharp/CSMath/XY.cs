namespace CSMath
{
	/// <summary>
	/// A 2D point or vector.
	/// </summary>
	public struct XY
	{
		public static readonly XY Zero = new XY(0, 0);

		public double X { get; set; }

		public double Y { get; set; }

		public XY(double x, double y)
		{
			this.X = x;
			this.Y = y;
		}
	}
}
