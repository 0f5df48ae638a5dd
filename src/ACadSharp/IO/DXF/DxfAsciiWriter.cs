using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ACadSharp.IO.DXF
{
	/// <summary>
	/// Text DXF: the group code right-aligned in three columns, the value on the next line, UTF-8
	/// without a byte-order mark.
	/// </summary>
	internal class DxfAsciiWriter : IDxfStreamWriter
	{
		private readonly StreamWriter _writer;

		public DxfAsciiWriter(Stream stream)
		{
			this._writer = new StreamWriter(stream, new UTF8Encoding(false));
			this._writer.NewLine = "\r\n";
		}

		public void Write(int code, object value)
		{
			this._writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
			this._writer.WriteLine(Format(value));
		}

		/// <summary>
		/// The text of a value: doubles in round-trip form, booleans as 0 or 1, enums as numbers and
		/// binary data in hex.
		/// </summary>
		public static string Format(object value)
		{
			switch (value)
			{
				case null:
					return string.Empty;
				case string s:
					return s;
				case double d:
					return d.ToString("R", CultureInfo.InvariantCulture);
				case bool b:
					return b ? "1" : "0";
				case Enum e:
					return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				case byte[] bytes:
					return Convert.ToHexString(bytes);
				case IFormattable f:
					return f.ToString(null, CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}

		public void Dispose()
		{
			this._writer.Dispose();
		}
	}
}
