using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// A template whose object owns others, listed by handle in their order.
	/// </summary>
	internal interface ICadOwnerTemplate
	{
		List<ulong> OwnedObjectsHandlers { get; }
	}
}
