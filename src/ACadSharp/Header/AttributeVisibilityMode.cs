namespace ACadSharp.Header
{
	/// <summary>
	/// Attribute visibility ($ATTMODE): 0 none, 1 normal, 2 all.
	/// </summary>
	public enum AttributeVisibilityMode
	{
		Normal = 1,
	}
}
