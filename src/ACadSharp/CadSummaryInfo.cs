using System.Collections.Generic;

namespace ACadSharp
{
	/// <summary>
	/// The drawing's summary information; its custom properties by name.
	/// </summary>
	public class CadSummaryInfo
	{
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
	}
}
