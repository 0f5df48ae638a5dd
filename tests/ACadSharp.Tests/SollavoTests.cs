/*
 * Runs the Sollavo program as a separate process through ProgramRun, passing input and output
 * paths, and checks its exit codes and messages: 0 on success, 2 on a wrong argument count, 3 on a
 * missing input or one not named .dwg, and 10 when conversion throws. The last test loads the
 * Program type by reflection and calls its private static hatch repair on a hand-written DXF. Each
 * test works inside a TempFolder that is deleted on dispose.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ACadSharp.Tests
{
	public class SollavoTests
	{
		[Fact]
		public void ConvertsIntoNewFolder()
		{
			using TempFolder dir = new TempFolder();
			// The "new" subfolder does not exist yet, so success means the program creates the
			// output folder itself.
			string output = Path.Combine(dir.Path, "new", "out.dxf");
			(int code, string stdout, _) = ProgramRun.Run("Sollavo", new R12Drawing().Save(dir.File("in.dwg")), output);

			Assert.Equal(0, code);
			Assert.StartsWith("Conversion complete.", stdout);
			Assert.Contains("8 source model-space entities -> 8 translated entities", stdout);
			// ATTRIB, VERTEX and SEQEND records are dropped before sorting, so that the remaining
			// eight names line up with the eight translated entities reported on stdout.
			Assert.Equal(new object[] { "ARC", "CIRCLE", "DIMENSION", "INSERT", "LINE", "LINE", "POLYLINE", "TEXT" },
				DxfPairs.Records(DxfPairs.ReadText(output), "ENTITIES").Select(r => r[0].Value)
					.Where(n => !new object[] { "ATTRIB", "VERTEX", "SEQEND" }.Contains(n)).Order());
		}

		[Fact]
		public void RefusesMissingOrNonDwgInput()
		{
			using TempFolder dir = new TempFolder();
			var missing = ProgramRun.Run("Sollavo", dir.File("none.dwg"), dir.File("out.dxf"));
			var notDwg = ProgramRun.Run("Sollavo", new R12Drawing().Save(dir.File("in.dxf")), dir.File("out.dxf"));

			Assert.Equal((3, "Input DWG was not found."), (missing.Code, missing.Error.Trim()));
			Assert.Equal((3, "Input DWG was not found."), (notDwg.Code, notDwg.Error.Trim()));
		}

		[Fact]
		public void ShowsUsageOnWrongArgumentCount()
		{
			(int code, _, string error) = ProgramRun.Run("Sollavo", "in.dwg");

			Assert.Equal(2, code);
			Assert.Contains("Usage: Sollavo <input.dwg> <output>", error);
		}

		[Fact]
		public void FailsOnUnreadableDrawing()
		{
			using TempFolder dir = new TempFolder();
			(int code, _, string error) = ProgramRun.Run("Sollavo", new R12Drawing { Version = "AC1012" }.Save(dir.File("in.dwg")), dir.File("out.dxf"));

			Assert.Equal(10, code);
			Assert.StartsWith("DWG conversion failed: NotSupportedException", error);
			Assert.Contains("AC1012", error);
		}

		[Fact]
		public void RepairsSolidLabelHatchTransparency()
		{
			using TempFolder dir = new TempFolder();
			string path = dir.File("hatch.dxf");
			// Builds one hatch as code/value line pairs: layer (8), solid flag (70) and
			// transparency (440), which starts at 0.
			string[] hatch(string layer, string solid) => new[] { "  0", "HATCH", "  8", layer, " 70", solid, "440", "0" };
			File.WriteAllLines(path, new[] { "  0", "SECTION", "  2", "ENTITIES" }
				.Concat(hatch("FrameProfileLabels", "1")).Concat(hatch("framejunctionlabels", "1"))
				.Concat(hatch("FrameProfileLabels", "0")).Concat(hatch("Walls", "1"))
				.Concat(new[] { "  0", "ENDSEC", "  0", "EOF" }));
			MethodInfo repair = Assembly.Load("Sollavo").GetType("Program").GetMethod("RepairAnnotationHatchTransparency", BindingFlags.NonPublic | BindingFlags.Static);

			repair.Invoke(null, new object[] { path });

			string[] lines = File.ReadAllLines(path);
			// Collects the value after each 440 line in file order. Only the two solid hatches on
			// label layers change, and the lowercase layer name shows that the match ignores case.
			Assert.Equal(new[] { "33554432", "33554432", "0", "0" }, lines.Where((l, i) => i > 0 && lines[i - 1] == "440"));
		}
	}
}
