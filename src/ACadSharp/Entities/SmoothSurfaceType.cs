namespace ACadSharp.Entities
{
	/// <summary>
	/// Smooth surface type of a polyline (group 75); values come in through casts.
	/// </summary>
	public enum SmoothSurfaceType : short
	{
	}
}
