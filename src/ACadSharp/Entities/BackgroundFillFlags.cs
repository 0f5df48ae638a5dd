using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Background fill of multiline text (group 90); values come in through casts.
	/// </summary>
	[Flags]
	public enum BackgroundFillFlags
	{
	}
}
