namespace ACadSharp.Entities
{
	/// <summary>
	/// Horizontal text justification (group 72); values come in through casts.
	/// </summary>
	public enum TextHorizontalAlignment : short
	{
	}
}
