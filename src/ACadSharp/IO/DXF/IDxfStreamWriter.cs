using System;

namespace ACadSharp.IO.DXF
{
	/// <summary>
	/// Writes group code and value pairs, each value in the form its group code calls for.
	/// </summary>
	internal interface IDxfStreamWriter : IDisposable
	{
		void Write(int code, object value);
	}
}
