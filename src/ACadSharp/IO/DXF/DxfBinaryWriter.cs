/*
 * Writes binary DXF. The constructor puts out the sentinel at once, so every later Write call adds
 * one group straight after it. Write first puts out the group code in the width the version needs,
 * then asks typeOf which binary type the code's range calls for and converts the value to that
 * type. The widths come from the version passed in. The types come only from the code number,
 * never from the value's own type. So a caller must pass a value that converts to the type of its
 * code; for example, a string given for code 10 is parsed as a double with the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ACadSharp.IO.DXF
{
	/// <summary>
	/// Binary DXF: the sentinel, then each group code (two bytes from AC1012 on; before it one
	/// byte, or 255 and two bytes for larger codes) and its value typed by the code's range.
	/// </summary>
	internal class DxfBinaryWriter : IDxfStreamWriter
	{
		private enum GroupType { String, Double, Int16, Int32, Int64, Byte, Binary }

		private readonly BinaryWriter _writer;
		private readonly bool _shortCodes;

		public DxfBinaryWriter(Stream stream, ACadVersion version)
		{
			this._writer = new BinaryWriter(stream, Encoding.UTF8);
			// True for versions before AC1012, which read one-byte group codes.
			this._shortCodes = version < ACadVersion.AC1012;
			this._writer.Write(Encoding.ASCII.GetBytes("AutoCAD Binary DXF\r\n\x1a\0"));
		}

		public void Write(int code, object value)
		{
			// From AC1012 on, every code takes two bytes. Before AC1012, code 8 is the single byte
			// 8, and code 1001 is the byte 255 followed by the two bytes of 1001.
			if (!this._shortCodes)
			{
				this._writer.Write((short)code);
			}
			else if (code < 255)
			{
				this._writer.Write((byte)code);
			}
			else
			{
				this._writer.Write((byte)255);
				this._writer.Write((short)code);
			}

			switch (typeOf(code))
			{
				case GroupType.Double:
					this._writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
					break;
				case GroupType.Int16:
					this._writer.Write(Convert.ToInt16(value, CultureInfo.InvariantCulture));
					break;
				case GroupType.Int32:
					this._writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
					break;
				case GroupType.Int64:
					this._writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					break;
				case GroupType.Byte:
					this._writer.Write(Convert.ToByte(value, CultureInfo.InvariantCulture));
					break;
				case GroupType.Binary:
					// A null value writes a length of zero. The length is cast to one byte before
					// the bytes themselves are written.
					byte[] bytes = (byte[])value ?? Array.Empty<byte>();
					this._writer.Write((byte)bytes.Length);
					this._writer.Write(bytes);
					break;
				default:
					// Strings, handles (which arrive as hex text) and every code outside the
					// listed ranges get the text form DxfAsciiWriter uses, in UTF-8 and ended by a
					// NUL byte.
					this._writer.Write(Encoding.UTF8.GetBytes(DxfAsciiWriter.Format(value)));
					this._writer.Write((byte)0);
					break;
			}
		}

		/// <summary>
		/// The checks run in order, and the first range that holds the code decides. For example,
		/// 10 gives Double, 62 gives Int16, 420 gives Int32, 290 gives Byte, 1071 gives Int32, and
		/// 5 or 330 fall through to String.
		/// </summary>
		private static GroupType typeOf(int code)
		{
			if (code >= 10 && code <= 59 || code >= 110 && code <= 149 || code >= 210 && code <= 239
				|| code >= 460 && code <= 469 || code >= 1010 && code <= 1059)
				return GroupType.Double;
			if (code >= 60 && code <= 79 || code >= 170 && code <= 179 || code >= 270 && code <= 289
				|| code >= 370 && code <= 389 || code >= 400 && code <= 409 || code >= 1060 && code <= 1070)
				return GroupType.Int16;
			if (code >= 90 && code <= 99 || code >= 420 && code <= 429 || code >= 440 && code <= 459 || code == 1071)
				return GroupType.Int32;
			if (code >= 160 && code <= 169)
				return GroupType.Int64;
			if (code >= 290 && code <= 299)
				return GroupType.Byte;
			if (code >= 310 && code <= 319 || code == 1004)
				return GroupType.Binary;
			return GroupType.String;
		}

		public void Dispose()
		{
			this._writer.Dispose();
		}
	}
}
