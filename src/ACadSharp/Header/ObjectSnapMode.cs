using System;

namespace ACadSharp.Header
{
	/// <summary>
	/// The running object snap modes ($OSMODE), a bit field; 0 is none.
	/// </summary>
	[Flags]
	public enum ObjectSnapMode
	{
	}
}
