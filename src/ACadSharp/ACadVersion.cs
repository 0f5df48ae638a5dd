namespace ACadSharp
{
	/// <summary>
	/// Version strings of the drawing formats, in release order so that versions compare.
	/// </summary>
	public enum ACadVersion
	{
		Unknown = -1,
		AC1002,
		AC1003,
		AC1004,
		AC1006,
		AC1009,
		AC1012,
		AC1014,
		AC1015,
		AC1018,
		AC1021,
		AC1024,
		AC1027,
		AC1032,
	}
}
