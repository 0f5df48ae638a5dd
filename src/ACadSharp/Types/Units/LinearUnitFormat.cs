namespace ACadSharp.Types.Units
{
	/// <summary>
	/// The format of linear units ($LUNITS): 1 scientific, 2 decimal, 3 engineering, 4 architectural, 5 fractional.
	/// </summary>
	public enum LinearUnitFormat
	{
		Decimal = 2,
	}
}
