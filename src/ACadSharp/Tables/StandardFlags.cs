/*
 * Bit flags of every table entry; block records and text styles read them through their own enums.
 */
using System;

namespace ACadSharp.Tables
{
	[Flags]
	public enum StandardFlags : short
	{
	}
}
