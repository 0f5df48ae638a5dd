using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Attribute flags (group 70); values come in through casts.
	/// </summary>
	[Flags]
	public enum AttributeFlags : short
	{
	}
}
