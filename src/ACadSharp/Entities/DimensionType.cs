namespace ACadSharp.Entities
{
	/// <summary>
	/// Dimension type in the low bits of group 70; the higher bits carry more flags.
	/// </summary>
	public enum DimensionType : short
	{
		Linear = 0,
		Aligned = 1,
		Angular = 2,
		Diameter = 3,
		Radius = 4,
		Angular3Point = 5,
		Ordinate = 6,
	}
}
