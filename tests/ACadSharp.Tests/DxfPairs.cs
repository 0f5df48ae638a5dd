using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ACadSharp.Tests
{
	/// <summary>
	/// Reads a DXF file back as its code/value pairs.
	/// </summary>
	public static class DxfPairs
	{
		public static readonly byte[] Sentinel = Encoding.ASCII.GetBytes("AutoCAD Binary DXF\r\n\x1a\0");

		public static List<(int Code, object Value)> ReadText(string path)
		{
			string[] lines = File.ReadAllLines(path, Encoding.UTF8);
			List<(int, object)> pairs = new List<(int, object)>();
			for (int i = 0; i + 1 < lines.Length; i += 2)
			{
				pairs.Add((int.Parse(lines[i].Trim()), lines[i + 1].Trim()));
			}
			return pairs;
		}

		/// <summary>
		/// Binary DXF from AC1012 on: 2-byte group codes, values typed by the code's range.
		/// </summary>
		public static List<(int Code, object Value)> ReadBinary(string path)
		{
			byte[] data = File.ReadAllBytes(path);
			BinaryReader reader = new BinaryReader(new MemoryStream(data, Sentinel.Length, data.Length - Sentinel.Length));
			List<(int, object)> pairs = new List<(int, object)>();
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				int code = reader.ReadInt16();
				object value = code switch
				{
					(>= 10 and < 60) or (>= 110 and < 150) or (>= 210 and < 240) or (>= 460 and < 470) or (>= 1010 and < 1060) => reader.ReadDouble(),
					(>= 60 and < 80) or (>= 170 and < 180) or (>= 270 and < 290) or (>= 370 and < 390) or (>= 400 and < 410) or (>= 1060 and < 1071) => reader.ReadInt16(),
					(>= 90 and < 100) or (>= 420 and < 430) or (>= 440 and < 460) or 1071 => reader.ReadInt32(),
					>= 160 and < 170 => reader.ReadInt64(),
					>= 290 and < 300 => reader.ReadByte() != 0,
					(>= 310 and < 320) or 1004 => reader.ReadBytes(reader.ReadByte()),
					_ => readString(reader),
				};
				pairs.Add((code, value));
			}
			return pairs;
		}

		private static string readString(BinaryReader reader)
		{
			List<byte> bytes = new List<byte>();
			for (byte b = reader.ReadByte(); b != 0; b = reader.ReadByte())
			{
				bytes.Add(b);
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		/// <summary>
		/// The names of the sections, in file order.
		/// </summary>
		public static List<object> Sections(List<(int Code, object Value)> pairs)
		{
			return pairs.Where((p, i) => i > 0 && p.Code == 2 && pairs[i - 1].Equals((0, "SECTION"))).Select(p => p.Value).ToList();
		}

		/// <summary>
		/// The records of a section, each from its group 0 up to the next (HEADER: one record).
		/// </summary>
		public static List<List<(int Code, object Value)>> Records(List<(int Code, object Value)> pairs, string section)
		{
			int i = pairs.IndexOf((2, section)) + 1;
			List<List<(int, object)>> records = new List<List<(int, object)>>();
			for (; !pairs[i].Equals((0, "ENDSEC")); i++)
			{
				if (pairs[i].Code == 0 || records.Count == 0)
				{
					records.Add(new List<(int, object)>());
				}
				records[^1].Add(pairs[i]);
			}
			return records;
		}

		/// <summary>
		/// The value after the pair (code, name), e.g. a header variable's.
		/// </summary>
		public static object After(List<(int Code, object Value)> pairs, int code, string name)
		{
			return pairs[pairs.IndexOf((code, name)) + 1].Value;
		}
	}
}
