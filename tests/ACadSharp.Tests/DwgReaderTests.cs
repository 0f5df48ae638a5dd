/*
 * Reads generated R12-era drawings through DwgReader and checks the document it builds: header
 * variables, tables, entities with their blocks, attributes, vertices and extended data. Read is
 * shared with DxfWriterTests; it switches CRC checking and gathers notifications into an optional
 * list. The other tests vary the drawing by version, added, erased, repeated or jump records, or
 * bad CRCs, and check which entities are read, in what order, and which warnings are raised.
 */
using ACadSharp.Entities;
using ACadSharp.Header;
using ACadSharp.IO;
using ACadSharp.Tables;
using ACadSharp.XData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ACadSharp.Tests
{
	public class DwgReaderTests
	{
		/// <summary>
		/// With notes left null, the handler's ?. drops every notification. The reader is disposed
		/// only after Read has returned the document.
		/// </summary>
		public static CadDocument Read(R12Drawing drawing, List<NotificationEventArgs> notes = null, bool crcCheck = false)
		{
			using DwgReader reader = new DwgReader(new MemoryStream(drawing.ToArray()));
			reader.Configuration = new DwgReaderConfiguration { CrcCheck = crcCheck };
			reader.OnNotification += (sender, e) => notes?.Add(e);
			return reader.Read();
		}

		private static IEnumerable<double> lineEnds(CadDocument doc)
		{
			// Each Line is represented by its end X, so a test sees both which lines were read and
			// in what order.
			return doc.Entities.OfType<Line>().Select(l => l.EndPoint.X);
		}

		[Fact]
		public void ReadsTheDrawing()
		{
			CadDocument doc = Read(new R12Drawing());

			Assert.Equal(ACadVersion.AC1009, doc.Header.Version);
			// among the last header variables: the whole block was read in step
			Assert.Equal(0.09, doc.Header.DimensionLineGap);
			Assert.Equal(16, doc.Header.MaxViewportCount);
			Assert.Equal(SpaceLineTypeScaling.Viewport, doc.Header.PaperSpaceLineTypeScaling);
			// Layer names keep the escaped form the drawing holds, and the table lookup ignores
			// case.
			Assert.True(doc.Layers.TryGetValue("Fl\\U+00E4che", out Layer layer));
			Assert.Equal(1, layer.Color.Index);
			Assert.Equal("DASHED", layer.LineType.Name);

			Assert.Equal(8, doc.Entities.Count);
			// Comparing exact types leaves out any entity of a type derived from Circle.
			Assert.Same(layer, doc.Entities.Single(e => e.GetType() == typeof(Circle)).Layer);
			Insert insert = doc.Entities.OfType<Insert>().Single();
			Assert.Equal("DOOR", insert.Block.Name);
			Assert.Contains(insert.Block.Entities, e => e is AttributeDefinition);
			AttributeEntity attribute = Assert.Single(insert.Attributes);
			Assert.Equal(("T\\U+00DCR", "Nr\\U+00B0 5"), (attribute.Tag, attribute.Value));
			Polyline2D polyline = doc.Entities.OfType<Polyline2D>().Single();
			// Only the middle vertex carries a bulge, 0.5; the order is that of the polyline's
			// owned handles.
			Assert.Equal(new[] { 0, 0.5, 0 }, polyline.Vertices.Select(v => v.Bulge));

			KeyValuePair<AppId, ExtendedData> xdata = Assert.Single(doc.Entities.OfType<Line>().First().ExtendedData);
			Assert.Equal("ACAD", xdata.Key.Name);
			// The ACAD records come back in file order as a string, a short and an int, each
			// through RawValue as a boxed value.
			Assert.Equal(new object[] { "RTTcAl", (short)1, unchecked((int)0xC2FF8000) }, xdata.Value.Records.Select(r => r.RawValue));
		}

		[Fact]
		public void ReadsElevationBeforeThickness()
		{
			R12Drawing drawing = new R12Drawing();
			// Elevation 2 must end up as the center's Z and thickness 10 as the thickness, so
			// neither is read in the other's place.
			drawing.Entities.Add(R12Drawing.Entity(R12Drawing.CIRCLE, new R12Drawing.W().D(1, 1, 3), elevation: 2.0, thickness: 10.0));

			Circle circle = Read(drawing).Entities.OfType<Circle>().Last();

			Assert.Equal((2.0, 10.0), (circle.Center.Z, circle.Thickness));
		}

		[Fact]
		public void ReadsR9HeaderWithoutR10Part()
		{
			CadDocument doc = Read(new R12Drawing { Version = "AC1004" });

			// the entities follow MIRRTEXT, so the R10 variables keep their defaults
			CadHeader defaults = new CadHeader();
			Assert.Equal((defaults.ModelSpaceOrigin, defaults.SplineType), (doc.Header.ModelSpaceOrigin, doc.Header.SplineType));
			Assert.Equal(8, doc.Entities.Count);
		}

		[Fact]
		public void ReadsR10LineTypeByBlock()
		{
			R12Drawing drawing = new R12Drawing { Version = "AC1006" };
			drawing.Entities.Add(R12Drawing.Entity(R12Drawing.LINE, new R12Drawing.W().D(0, 0, 5, 5), lineType: 255));

			// In an AC1006 drawing, line type 255 resolves to the entry named ByBlock.
			Assert.Equal("ByBlock", Read(drawing).Entities.OfType<Line>().Last().LineType.Name);
		}

		[Fact]
		public void NumbersBareAnonymousBlockName()
		{
			Dimension dimension = Read(new R12Drawing { DimensionBlockName = "*D" }).Entities.OfType<Dimension>().Single();

			// A bare "*D" block name gets a number appended, here giving "*D1".
			Assert.Equal("*D1", dimension.Block.Name);
		}

		[Fact]
		public void RefusesAC1012()
		{
			// The message has to name the refused version.
			NotSupportedException ex = Assert.Throws<NotSupportedException>(() => Read(new R12Drawing { Version = "AC1012" }));
			Assert.Contains("AC1012", ex.Message);
		}

		[Fact]
		public void DropsRepeatedLayerName()
		{
			R12Drawing drawing = new R12Drawing();
			// A second layer with an existing name but color 2 is dropped: the first keeps color
			// 1, the new line is put on it, and a warning is raised.
			drawing.Layers.Add(("Fl\\U+00E4che", 2, 0));
			drawing.Entities.Add(R12Drawing.Line(70, 0, 4));
			List<NotificationEventArgs> notes = new List<NotificationEventArgs>();

			CadDocument doc = Read(drawing, notes);

			Layer layer = Assert.Single(doc.Layers, l => l.Name == "Fl\\U+00E4che");
			Assert.Equal(1, layer.Color.Index);
			Assert.Same(layer, doc.Entities.OfType<Line>().Last().Layer);
			Assert.Contains(notes, n => n.NotificationType == NotificationType.Warning);
		}

		[Fact]
		public void SkipsErasedRecord()
		{
			R12Drawing drawing = new R12Drawing();
			drawing.Entities.Add(R12Drawing.Line(70, 0, erased: true));
			drawing.Entities.Add(R12Drawing.Line(71, 0));
			List<NotificationEventArgs> notes = new List<NotificationEventArgs>();

			Assert.Equal(new[] { 10, 10, 71.0 }, lineEnds(Read(drawing, notes)));
			Assert.Empty(notes);
		}

		[Fact]
		public void FollowsJumpIntoExtras()
		{
			R12Drawing drawing = new R12Drawing();
			drawing.Entities.Add(R12Drawing.Jump(0));
			drawing.Entities.Add(R12Drawing.Line(71, 0));
			drawing.Extras.Add(R12Drawing.Line(72, 0));

			// the walk reads the extras, then comes back after the JUMP
			Assert.Equal(new[] { 10, 10, 72, 71.0 }, lineEnds(Read(drawing)));
		}

		[Fact]
		public void WarnsOnBadCrcWhenChecking()
		{
			List<NotificationEventArgs> good = new List<NotificationEventArgs>();
			List<NotificationEventArgs> off = new List<NotificationEventArgs>();
			List<NotificationEventArgs> bad = new List<NotificationEventArgs>();

			// Good CRCs checked, bad CRCs unchecked, bad CRCs checked: only the last read may
			// warn, and only once, naming the CRC.
			Read(new R12Drawing(), good, true);
			Read(new R12Drawing { BadCrc = true }, off, false);
			Read(new R12Drawing { BadCrc = true }, bad, true);

			Assert.DoesNotContain(good, n => n.NotificationType == NotificationType.Warning);
			Assert.DoesNotContain(off, n => n.NotificationType == NotificationType.Warning);
			Assert.Single(bad, n => n.NotificationType == NotificationType.Warning && n.Message.Contains("crc", StringComparison.OrdinalIgnoreCase));
		}
	}
}
