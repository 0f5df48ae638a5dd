namespace ACadSharp.Types.Units
{
	/// <summary>
	/// The format of angles ($AUNITS): 0 decimal degrees, 1 degrees/minutes/seconds, 2 gradians, 3 radians, 4 surveyor's units.
	/// </summary>
	public enum AngularUnitFormat
	{
	}
}
