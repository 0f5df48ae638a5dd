/*
 * Text style bit flags, stored in the entry's standard flags.
 */
using System;

namespace ACadSharp.Tables
{
	[Flags]
	public enum StyleFlags : short
	{
		IsShape = 1,
	}
}
