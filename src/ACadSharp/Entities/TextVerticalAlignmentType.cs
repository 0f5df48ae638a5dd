namespace ACadSharp.Entities
{
	/// <summary>
	/// Vertical text justification (group 73 or 74); values come in through casts.
	/// </summary>
	public enum TextVerticalAlignmentType : short
	{
	}
}
