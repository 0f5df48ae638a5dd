/*
 * Writes a document read from the generated R12 drawing back out with DxfWriter, then reads the
 * file again as pairs. The header version set by document chooses the DXF version, and write saves
 * each file under a fresh name in the temporary folder. The tests check the text and binary
 * encodings, which sections and tables AC1032 and AC1009 carry, and that header variables beyond
 * $ACADVER and $HANDSEED are written only when requested.
 */
using ACadSharp.Entities;
using ACadSharp.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ACadSharp.Tests
{
	public class DxfWriterTests
	{
		private static CadDocument document(ACadVersion version)
		{
			CadDocument doc = DwgReaderTests.Read(new R12Drawing());
			doc.Header.Version = version;
			return doc;
		}

		private static string write(TempFolder dir, CadDocument doc, bool binary, bool allVariables = false)
		{
			// A GUID name keeps two writes to the same folder apart, as in
			// WritesAllHeaderVariablesOnlyOnRequest.
			string path = dir.File(Guid.NewGuid().ToString("N") + ".dxf");
			// Disposing the writer before the path is returned means the file is complete when the
			// test reads it.
			using (DxfWriter writer = new DxfWriter(path, doc, binary))
			{
				writer.Configuration.WriteAllHeaderVariables = allVariables;
				writer.Write();
			}
			return path;
		}

		private static List<(int Code, object Value)> firstLine(List<(int Code, object Value)> pairs)
		{
			return DxfPairs.Records(pairs, "ENTITIES").First(r => "LINE".Equals(r[0].Value));
		}

		[Fact]
		public void WritesTextDxf()
		{
			using TempFolder dir = new TempFolder();
			CadDocument doc = document(ACadVersion.AC1032);
			string path = write(dir, doc, false);
			List<(int Code, object Value)> pairs = DxfPairs.ReadText(path);

			// UTF-8 without a byte-order mark, codes right-aligned in three columns
			Assert.Equal("  0", Encoding.UTF8.GetString(File.ReadAllBytes(path), 0, 3));
			Assert.Equal(new object[] { "HEADER", "TABLES", "BLOCKS", "ENTITIES", "OBJECTS" }, DxfPairs.Sections(pairs));
			Assert.Equal((0, "EOF"), pairs[^1]);
			Assert.Equal(new object[] { "VPORT", "LTYPE", "LAYER", "STYLE", "VIEW", "UCS", "APPID", "DIMSTYLE", "BLOCK_RECORD" },
				DxfPairs.Records(pairs, "TABLES").Where(r => "TABLE".Equals(r[0].Value)).Select(r => r[1].Value));

			Line line = doc.Entities.OfType<Line>().First();
			List<(int Code, object Value)> record = firstLine(pairs);
			// Handles are written as hexadecimal text under group 5 and parsed back in base 16.
			Assert.Equal(line.Handle, Convert.ToUInt64((string)record.First(p => p.Code == 5).Value, 16));
			Assert.Contains((8, "0"), record);
			Assert.Contains((100, "AcDbLine"), record);
			int xdata = record.IndexOf((1001, "ACAD"));
			// The records follow 1001 "ACAD" in order, and the int is written in invariant
			// decimal, so 0xC2FF8000 appears as -1023442944.
			Assert.Equal(new (int, object)[] { (1000, "RTTcAl"), (1070, "1"), (1071, "-1023442944") }, record.Skip(xdata + 1));
		}

		[Fact]
		public void WritesBinaryDxf()
		{
			using TempFolder dir = new TempFolder();
			string path = write(dir, document(ACadVersion.AC1032), true);
			List<(int Code, object Value)> pairs = DxfPairs.ReadBinary(path);

			Assert.Equal(DxfPairs.Sentinel, File.ReadAllBytes(path).Take(DxfPairs.Sentinel.Length));
			// The binary file starts straight away with the HEADER section, and $ACADVER is its
			// first variable, with the version under group 1.
			Assert.Equal(new (int, object)[] { (0, "SECTION"), (2, "HEADER"), (9, "$ACADVER"), (1, "AC1032") }, pairs.Take(4));
			Assert.Equal((0, "EOF"), pairs[^1]);
			List<(int Code, object Value)> record = firstLine(pairs);
			Assert.Contains((8, "0"), record);
			// ReadBinary types values by group code range, so the color under 62 comes back as a
			// short and the end X under 11 as a double.
			Assert.Contains((62, (short)1), record);
			Assert.Contains((11, 10.0), record);
			Assert.Contains((1071, unchecked((int)0xC2FF8000)), record);
		}

		[Fact]
		public void WritesAC1009WithoutSubclassesOrObjects()
		{
			using TempFolder dir = new TempFolder();
			List<(int Code, object Value)> pairs = DxfPairs.ReadText(write(dir, document(ACadVersion.AC1009), false));

			Assert.Equal("AC1009", DxfPairs.After(pairs, 9, "$ACADVER"));
			Assert.Equal(new object[] { "HEADER", "TABLES", "BLOCKS", "ENTITIES" }, DxfPairs.Sections(pairs));
			// AC1009 output has no BLOCK_RECORD table, no subclass markers (100) and no owner
			// handles (330), yet entity handles under 5 remain.
			Assert.DoesNotContain((2, "BLOCK_RECORD"), pairs);
			Assert.DoesNotContain(pairs, p => p.Code == 100 || p.Code == 330);
			Assert.Contains(firstLine(pairs), p => p.Code == 5);
		}

		[Fact]
		public void WritesAllHeaderVariablesOnlyOnRequest()
		{
			using TempFolder dir = new TempFolder();
			CadDocument doc = document(ACadVersion.AC1032);
			List<(int Code, object Value)> all = DxfPairs.ReadText(write(dir, doc, false, true));
			List<(int Code, object Value)> needed = DxfPairs.ReadText(write(dir, doc, false));

			Assert.Equal(1.0, double.Parse((string)DxfPairs.After(all, 9, "$LTSCALE"), CultureInfo.InvariantCulture));
			// Without the option, the header holds only these two variables.
			Assert.Equal(new object[] { "$ACADVER", "$HANDSEED" }, DxfPairs.Records(needed, "HEADER").SelectMany(r => r).Where(p => p.Code == 9).Select(p => p.Value));
			// $HANDSEED is hexadecimal text, like the handles it is compared with.
			ulong seed = Convert.ToUInt64((string)DxfPairs.After(needed, 9, "$HANDSEED"), 16);
			// every handle after the header, which holds the seed itself under 5
			Assert.All(needed.SkipWhile(p => p.Code != 0 || !"ENDSEC".Equals(p.Value)).Skip(1).Where(p => p.Code == 5 || p.Code == 105), p => Assert.True(Convert.ToUInt64((string)p.Value, 16) < seed));
			// the file's 8-bit Julian date 2460000 + 43200000 ms, written as day + ms / 86400000
			Assert.Equal(2460000.5, double.Parse((string)DxfPairs.After(all, 9, "$TDCREATE"), CultureInfo.InvariantCulture));
		}
	}
}
