/*
 * Runs the dwg2dxf program end to end on a generated R12 drawing and checks its exit code, its
 * console report and the DXF it writes. Each test saves the drawing as in.dwg in a fresh temporary
 * folder and reads out.dxf back through DxfPairs, as text or binary. A plain run writes AC1032
 * text and reports what its text post-processing changed; the options keep the version or write
 * binary, and bad input or arguments end with exit codes 1 and 2.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ACadSharp.Tests
{
	public class Dwg2DxfTests
	{
		/// <summary>
		/// The input and output paths come first and any options after them, as the usage line
		/// requires; the tuple carries the exit code and both output streams.
		/// </summary>
		private static (int Code, string Out, string Error) run(TempFolder dir, R12Drawing drawing, params string[] options)
		{
			string[] args = { drawing.Save(dir.File("in.dwg")), dir.File("out.dxf") };
			return ProgramRun.Run("dwg2dxf", args.Concat(options).ToArray());
		}

		[Fact]
		public void ConvertsTheDrawing()
		{
			using TempFolder dir = new TempFolder();
			(int code, string output, _) = run(dir, new R12Drawing());
			string text = File.ReadAllText(dir.File("out.dxf"));
			List<(int Code, object Value)> pairs = DxfPairs.ReadText(dir.File("out.dxf"));

			Assert.Equal(0, code);
			Assert.Contains("OK src=AC1009 out=AC1032 entities=8 ", output);
			Assert.Contains("decoded \\U+ strings: 6; decoded table names: 1; stashed true colors restored: 2", output);
			Assert.Contains("Café あ", text);
			Assert.DoesNotContain("RTTcAl", text);
			// ReadText keeps every value as a string, so the true color of the first LINE is
			// matched as the text "16744448" under group 420.
			Assert.Contains((420, "16744448"), DxfPairs.Records(pairs, "ENTITIES").First(r => "LINE".Equals(r[0].Value)));
			Assert.Contains(pairs, p => p.Code == 39);
			// Group 39 is present but never 0.
			Assert.DoesNotContain(pairs, p => p.Code == 39 && double.Parse((string)p.Value, CultureInfo.InvariantCulture) == 0);

			// "W\U+00E4nde" would clash with "Wände" once decoded, so it keeps its escape
			Assert.Contains("name clash after decoding (kept as is): Layer W\\U+00E4nde", output);
			// The escaped "Fl\U+00E4che" is written decoded because nothing clashes with it, while
			// the escaped W name stays beside its decoded twin.
			Assert.Equal(new object[] { "0", "Fläche", "W\\U+00E4nde", "Wände" },
				DxfPairs.Records(pairs, "TABLES").Where(r => "LAYER".Equals(r[0].Value)).Select(r => r.First(p => p.Code == 2).Value).Order());
		}

		[Fact]
		public void KeepsTheVersion()
		{
			using TempFolder dir = new TempFolder();
			(int code, string output, _) = run(dir, new R12Drawing(), "--keep-version");

			Assert.Equal(0, code);
			Assert.Contains("OK src=AC1009 out=AC1009 ", output);
			List<(int Code, object Value)> pairs = DxfPairs.ReadText(dir.File("out.dxf"));
			// After returns the value right after the pair (9, "$ACADVER"), which is the header's
			// version.
			Assert.Equal("AC1009", DxfPairs.After(pairs, 9, "$ACADVER"));
			// the drawing's PSLTSCALE 1 (viewport scaling) is written back as it was read
			Assert.Equal("1", DxfPairs.After(pairs, 9, "$PSLTSCALE"));
		}

		[Fact]
		public void LeavesBinaryAsWritten()
		{
			using TempFolder dir = new TempFolder();
			(int code, string output, _) = run(dir, new R12Drawing(), "--binary");
			List<(int Code, object Value)> pairs = DxfPairs.ReadBinary(dir.File("out.dxf"));

			Assert.Equal(0, code);
			// The file opens with the binary sentinel, which is exactly what ReadBinary skips
			// before its first pair.
			Assert.Equal(DxfPairs.Sentinel, File.ReadAllBytes(dir.File("out.dxf")).Take(DxfPairs.Sentinel.Length));
			Assert.Equal((0, "EOF"), pairs[^1]);
			// the zero thickness the text post-processing drops is still there
			Assert.Contains((39, 0.0), pairs);
			Assert.Contains("dropped thickness=0 tags: 0;", output);
		}

		[Fact]
		public void ShowsUsageOnMissingArgument()
		{
			(int code, _, string error) = ProgramRun.Run("dwg2dxf", "in.dwg");

			// Exit code 2 marks a usage error, and the usage text goes to the error stream.
			Assert.Equal(2, code);
			Assert.Contains("usage: dwg2dxf <in.dwg> <out.dxf> [--keep-version] [--binary]", error);
		}

		[Fact]
		public void ReportsUnreadableInput()
		{
			using TempFolder dir = new TempFolder();
			(int code, string output, _) = run(dir, new R12Drawing { Raw = Encoding.ASCII.GetBytes("no drawing in here at all") });

			Assert.Equal(1, code);
			Assert.StartsWith("READ_FAILED ", output);
			// A failed read leaves no output file behind.
			Assert.False(File.Exists(dir.File("out.dxf")));
		}
	}
}
