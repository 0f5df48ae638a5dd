using ACadSharp.Tables;
using System.Collections.Generic;

namespace ACadSharp.XData
{
	/// <summary>
	/// The extended data of an object, keyed by the application that wrote it.
	/// </summary>
	public class ExtendedDataDictionary : Dictionary<AppId, ExtendedData>
	{
	}
}
