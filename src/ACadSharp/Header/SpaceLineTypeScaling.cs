namespace ACadSharp.Header
{
	/// <summary>
	/// Line type scaling in paper space ($PSLTSCALE).
	/// </summary>
	public enum SpaceLineTypeScaling
	{
		/// <summary>
		/// Each viewport scales line types by its own magnification.
		/// </summary>
		Viewport = 1,

		/// <summary>
		/// No special line type scaling.
		/// </summary>
		Normal = 0,
	}
}
