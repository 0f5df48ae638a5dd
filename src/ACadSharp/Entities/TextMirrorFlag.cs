using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Text generation flags (group 71); values come in through casts.
	/// </summary>
	[Flags]
	public enum TextMirrorFlag : short
	{
	}
}
