namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// CRC-16 with the reflected polynomial 0xA001, as pre-R13 records end with.
	/// </summary>
	internal static class CRC8StreamHandler
	{
		private static readonly ushort[] _crcTable = createTable();

		public static ushort GetCRCValue(ushort seed, byte[] buffer, long startPos, long length)
		{
			ushort crc = seed;

			for (long i = startPos; i < startPos + length; i++)
			{
				crc = (ushort)(crc >> 8 ^ _crcTable[(crc ^ buffer[i]) & 0xFF]);
			}

			return crc;
		}

		/// <summary>
		/// Entry i is the CRC of the byte i from 0, so it starts 0x0000, 0xC0C1, 0xC181, 0x0140.
		/// </summary>
		private static ushort[] createTable()
		{
			ushort[] table = new ushort[256];

			for (int i = 0; i < table.Length; i++)
			{
				int value = i;
				for (int bit = 0; bit < 8; bit++)
				{
					value = (value & 1) != 0 ? value >> 1 ^ 0xA001 : value >> 1;
				}
				table[i] = (ushort)value;
			}

			return table;
		}
	}
}
