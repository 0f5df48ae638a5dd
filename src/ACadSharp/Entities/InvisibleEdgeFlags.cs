using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Edges of a 3D face that are not drawn (group 70); values come in through casts.
	/// </summary>
	[Flags]
	public enum InvisibleEdgeFlags : short
	{
	}
}
