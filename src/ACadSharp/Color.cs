namespace ACadSharp
{
	/// <summary>
	/// An indexed color (0 ByBlock, 1 to 255, 256 ByLayer) or a true color.
	/// </summary>
	public struct Color
	{
		public static Color ByLayer { get { return new Color((short)256); } }

		public static Color ByBlock { get { return new Color((short)0); } }

		/// <summary>
		/// Marks a true color in the stored value; the low 24 bits then hold rrggbb.
		/// </summary>
		private const int _trueColorFlag = 0x40000000;

		private readonly int _value;

		public bool IsByLayer { get { return this._value == 256; } }

		public bool IsByBlock { get { return this._value == 0; } }

		public bool IsTrueColor { get { return (this._value & _trueColorFlag) != 0; } }

		/// <summary>
		/// The color index, or -1 for a true color.
		/// </summary>
		public short Index { get { return this.IsTrueColor ? (short)-1 : (short)this._value; } }

		/// <summary>
		/// The rrggbb value of a true color, or -1 for an indexed one.
		/// </summary>
		public int TrueColor { get { return this.IsTrueColor ? this._value & 0xFFFFFF : -1; } }

		public byte R { get { return this.IsTrueColor ? (byte)(this._value >> 16) : (byte)0; } }

		public byte G { get { return this.IsTrueColor ? (byte)(this._value >> 8) : (byte)0; } }

		public byte B { get { return this.IsTrueColor ? (byte)this._value : (byte)0; } }

		public Color(short index)
		{
			this._value = index;
		}

		public Color(byte r, byte g, byte b)
		{
			this._value = _trueColorFlag | r << 16 | g << 8 | b;
		}
	}
}
