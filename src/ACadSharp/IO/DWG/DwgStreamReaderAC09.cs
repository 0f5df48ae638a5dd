using CSMath;
using System;
using System.IO;
using System.Text;

namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// Reads the little-endian values of a pre-R13 drawing. A read past the end of the stream
	/// throws an EndOfStreamException.
	/// </summary>
	internal class DwgStreamReaderAC09
	{
		/// <summary>
		/// Julian day number of 0001-01-01, the first day a DateTime holds; DxfWriter turns dates
		/// back with it.
		/// </summary>
		internal const int JulianDayOfDateTimeMin = 1721426;

		public Stream Stream { get; }

		public long Position
		{
			get { return this.Stream.Position; }
			set { this.Stream.Position = value; }
		}

		private readonly BinaryReader _reader;

		private readonly Encoding _encoding;

		public DwgStreamReaderAC09(Stream stream)
		{
			this.Stream = stream;
			this._reader = new BinaryReader(stream, Encoding.ASCII, true);

			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			this._encoding = Encoding.GetEncoding(1252);
		}

		public byte ReadByte()
		{
			return this._reader.ReadByte();
		}

		public short ReadShort()
		{
			return this._reader.ReadInt16();
		}

		public int ReadInt()
		{
			return this._reader.ReadInt32();
		}

		public double ReadDouble()
		{
			return this._reader.ReadDouble();
		}

		public byte[] ReadBytes(int length)
		{
			byte[] bytes = this._reader.ReadBytes(length);

			if (bytes.Length < length)
			{
				throw new EndOfStreamException($"{length} bytes asked at {this.Position - bytes.Length}, {bytes.Length} left");
			}

			return bytes;
		}

		public XY Read2RawDouble()
		{
			return new XY(this.ReadDouble(), this.ReadDouble());
		}

		public XYZ Read3RawDouble()
		{
			return new XYZ(this.ReadDouble(), this.ReadDouble(), this.ReadDouble());
		}

		/// <summary>
		/// Reads a field of length bytes and returns its text up to the first NUL.
		/// </summary>
		public string ReadFixedText(int length)
		{
			byte[] bytes = this.ReadBytes(length);

			int end = Array.IndexOf(bytes, (byte)0);
			if (end < 0)
			{
				end = bytes.Length;
			}

			return this._encoding.GetString(bytes, 0, end);
		}

		/// <summary>
		/// Reads a 16-bit byte count, then the text.
		/// </summary>
		public string ReadVariableText()
		{
			short length = this.ReadShort();
			return this._encoding.GetString(this.ReadBytes(length));
		}

		/// <summary>
		/// Reads a Julian day number, then milliseconds since midnight: 2460000 and 43200000 give
		/// 2023-02-24 12:00. A day outside what a DateTime holds gives DateTime.MinValue.
		/// </summary>
		public DateTime Read8BitJulianDate()
		{
			int day = this.ReadInt();
			int milliseconds = this.ReadInt();

			if (day < JulianDayOfDateTimeMin || day - JulianDayOfDateTimeMin >= (DateTime.MaxValue - DateTime.MinValue).TotalDays)
			{
				return DateTime.MinValue;
			}

			return DateTime.MinValue.AddDays(day - JulianDayOfDateTimeMin).AddMilliseconds(milliseconds);
		}
	}
}
