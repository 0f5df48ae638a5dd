namespace ACadSharp.Types.Units
{
	/// <summary>
	/// The direction of positive angles ($ANGDIR): 0 counterclockwise, 1 clockwise.
	/// </summary>
	public enum AngularDirection
	{
	}
}
