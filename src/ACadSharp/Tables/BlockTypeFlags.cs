/*
 * Block record bit flags, stored in the entry's standard flags.
 */
using System;

namespace ACadSharp.Tables
{
	[Flags]
	public enum BlockTypeFlags : short
	{
	}
}
