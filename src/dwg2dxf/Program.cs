/*
 * Converts a DWG file to DXF with ACadSharp, fixing up the read document before writing it and
 * then patching the written text DXF. Main reads with a failsafe DwgReader, raises the version to
 * AC1032 unless --keep-version is given, and decodes \U+ and \M+ escapes in entity strings, table
 * names and line type descriptions. It also restores true colors stashed in ACAD xdata and records
 * MText background fill by handle. After DxfWriter runs, a text-only pass drops zero thickness
 * groups, injects the recorded fill groups and adds custom property header pairs. Notes from every
 * stage are printed, grouped by count.
 */
using ACadSharp;
using ACadSharp.Entities;
using ACadSharp.IO;
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using ACadSharp.XData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class Program
{
	static readonly Regex UEsc = new(@"\\U\+([0-9A-Fa-f]{4})", RegexOptions.IgnoreCase);
	/// <summary>
	/// The digit after \M+ is used as an index into MifCodePage, so \M+1 selects 932; slot 0 is
	/// never reached because the pattern only accepts 1 to 5.
	/// </summary>
	static readonly Regex MEsc = new(@"\\M\+([1-5])([0-9A-Fa-f]{4})", RegexOptions.IgnoreCase);
	static readonly int[] MifCodePage = { 0, 932, 950, 949, 1361, 936 };

	static string DecMif(Match m)
	{
		try
		{
			// The exception fallbacks make undecodable bytes throw, and the catch below then
			// leaves the escape text unchanged.
			var enc = Encoding.GetEncoding(MifCodePage[m.Groups[1].Value[0] - '0'], EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
			int code = Convert.ToInt32(m.Groups[2].Value, 16);
			// Codes above 0xFF are split into a high byte followed by a low byte, for example
			// 0x8140 becomes {0x81, 0x40}; smaller codes become a single byte.
			byte[] bytes = code > 0xFF ? new[] { (byte)(code >> 8), (byte)(code & 0xFF) } : new[] { (byte)code };
			string s = enc.GetString(bytes);
			// A decoded result that holds any control character is rejected, and the original
			// escape is kept.
			foreach (char c in s)
				if (c < ' ') return m.Value;
			return s;
		}
		catch (Exception) { return m.Value; }
	}

	/// <summary>
	/// Decodes the AutoCAD \U+XXXX (UTF-16 hex) and \M+nXXXX (multi-byte hex, code page field 1-5)
	/// string escapes.
	/// </summary>
	static string Dec(string s) => s == null ? null : MEsc.Replace(UEsc.Replace(s,
		m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()), DecMif);

	/// <summary>
	/// Renames each entry whose decoded name differs, returns how many were renamed, and leaves an
	/// entry untouched with a note when the decoded name already exists in the table.
	/// </summary>
	static int DecodeNames<T>(Table<T> table, List<string> notes) where T : TableEntry
	{
		int n = 0;
		// Enumerates a snapshot taken before any rename.
		foreach (T entry in new List<T>(table))
		{
			string d = Dec(entry.Name);
			if (d == entry.Name) continue;
			if (table.Contains(d)) { notes.Add($"F name clash after decoding (kept as is): {typeof(T).Name} {entry.Name}"); continue; }
			entry.Name = d;
			n++;
		}
		return n;
	}

	/// <summary>
	/// Looks for a true color stored in ACAD xdata after an "RTTcAl" marker: a top byte of 0xC2
	/// carries rrggbb in the low 24 bits, 0xC3 an indexed color in the low byte. When found, the
	/// ACAD xdata entry is removed.
	/// </summary>
	static bool TryStashedTrueColor(ExtendedDataDictionary xd, out Color color)
	{
		color = default;
		if (xd == null) return false;
		AppId key = null;
		foreach (var kv in xd)
		{
			if (kv.Key == null || kv.Key.Name != "ACAD") continue;
			var list = kv.Value.Records;
			// The bound keeps the record two places after the marker in range; the record in
			// between is not examined.
			for (int i = 0; i + 2 < list.Count; i++)
			{
				if (list[i] is not ExtendedDataString s || s.Value != "RTTcAl") continue;
				if (list[i + 2] is not ExtendedDataInteger32 c) continue;
				// For example, 0xC2FF8000 has mode 0xC2 and gives RGB (255, 128, 0).
				uint v = (uint)c.Value;
				byte mode = (byte)(v >> 24);
				if (mode == 0xC2) { color = new Color((byte)(v >> 16 & 0xFF), (byte)(v >> 8 & 0xFF), (byte)(v & 0xFF)); key = kv.Key; }
				else if (mode == 0xC3) { color = new Color((short)(v & 0xFF)); key = kv.Key; }
				// The search stops at the first marker followed by an integer, even for an unknown
				// mode, in which case key stays null and the next app entry is tried.
				break;
			}
			if (key != null) break;
		}
		if (key == null) return false;
		// The ACAD entry is removed by clearing the dictionary and re-adding every other entry.
		var keep = new List<KeyValuePair<AppId, ExtendedData>>();
		foreach (var kv in xd)
			if (kv.Key != key) keep.Add(kv);
		xd.Clear();
		foreach (var kv in keep) xd.Add(kv.Key, kv.Value);
		return true;
	}

	static int Main(string[] args)
	{
		System.Console.OutputEncoding = new UTF8Encoding(false);
		//the code pages used by \M+ escapes are not available without registering this provider
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		// Exit codes are 2 for bad usage, 1 for read or write failure and 0 for success.
		if (args.Length < 2)
		{
			System.Console.Error.WriteLine("usage: dwg2dxf <in.dwg> <out.dxf> [--keep-version] [--binary]");
			return 2;
		}
		bool keepVersion = Array.IndexOf(args, "--keep-version") >= 0;
		bool binary = Array.IndexOf(args, "--binary") >= 0;
		Stopwatch sw = Stopwatch.StartNew();
		var notes = new List<string>();
		CadDocument doc;
		try
		{
			var cfg = new DwgReaderConfiguration { Failsafe = true };
			using DwgReader r = new DwgReader(args[0]);
			r.Configuration = cfg;
			// Reader notifications are kept with an R prefix, and writer ones later with W.
			r.OnNotification += delegate (object s, NotificationEventArgs e) { notes.Add($"R {e.NotificationType}: {e.Message}"); };
			doc = r.Read();
		}
		catch (Exception e)
		{
			System.Console.WriteLine("READ_FAILED " + e.GetType().Name + ": " + e.Message);
			return 1;
		}
		// Only the read time is captured here; the total time is printed at the end.
		long ms = sw.ElapsedMilliseconds;
		// The source version is saved before any upgrade so the OK line can report both versions.
		ACadVersion src = doc.Header.Version;
		if (!keepVersion && doc.Header.Version < ACadVersion.AC1032)
			doc.Header.Version = ACadVersion.AC1032;
		int decoded = 0, stashed = 0, transp = 0;
		// mtext background fill, injected into the text output after writing
		var bg = new Dictionary<ulong, (int Flags, short Idx, bool True, int Rgb, double Scale)>();
		void NormEnts(IEnumerable<Entity> ents)
		{
			foreach (Entity e in ents)
			{
				if (TryStashedTrueColor(e.ExtendedData, out Color tc)) { e.Color = tc; stashed++; }
				// A ByBlock color whose transparency is an explicit value of 0 gets ByLayer
				// transparency instead.
				if (e.Color.IsByBlock && !e.Transparency.IsByLayer && !e.Transparency.IsByBlock && e.Transparency.Value == 0)
				{ e.Transparency = Transparency.ByLayer; transp++; }
				if (e is MText mtext)
				{
					string d = Dec(mtext.Value);
					if (d != mtext.Value) { mtext.Value = d; decoded++; }
					if (mtext.BackgroundFillFlags != 0)
					{
						Color c = mtext.BackgroundColor;
						// RGB is packed as R<<16 | G<<8 | B, so (255, 128, 0) gives 16744448.
						bg[mtext.Handle] = ((int)mtext.BackgroundFillFlags, c.Index, c.IsTrueColor, (c.R << 16) | (c.G << 8) | c.B, mtext.BackgroundScale);
					}
				}
				else if (e is TextEntity te)
				{
					string d = Dec(te.Value);
					if (d != te.Value) { te.Value = d; decoded++; }
				}
				if (e is AttributeBase a)
				{
					string d = Dec(a.Tag);
					if (d != a.Tag) { a.Tag = d; decoded++; }
				}
				if (e is AttributeDefinition ad)
				{
					string d = Dec(ad.Prompt);
					if (d != ad.Prompt) { ad.Prompt = d; decoded++; }
				}
				if (e is Dimension dim)
				{
					string d = Dec(dim.Text);
					if (d != dim.Text) { dim.Text = d; decoded++; }
				}
				// Insert attributes are reached through their Insert, so their values and tags are
				// decoded here.
				if (e is Insert ins)
				{
					foreach (AttributeEntity at in ins.Attributes)
					{
						string d = Dec(at.Value);
						if (d != at.Value) { at.Value = d; decoded++; }
						d = Dec(at.Tag);
						if (d != at.Tag) { at.Tag = d; decoded++; }
					}
				}
			}
		}
		NormEnts(doc.Entities);
		foreach (BlockRecord br in doc.BlockRecords) NormEnts(br.Entities);
		// Layers only get their stashed color restored here; their names are decoded by
		// DecodeNames below.
		foreach (Layer ly in doc.Layers)
			if (TryStashedTrueColor(ly.ExtendedData, out Color tc))
			{
				ly.Color = tc;
				stashed++;
			}
		int names = DecodeNames(doc.Layers, notes) + DecodeNames(doc.LineTypes, notes) + DecodeNames(doc.TextStyles, notes) + DecodeNames(doc.DimensionStyles, notes) + DecodeNames(doc.BlockRecords, notes) + DecodeNames(doc.UCSs, notes) +
		          DecodeNames(doc.Views, notes) + DecodeNames(doc.VPorts, notes) + DecodeNames(doc.AppIds, notes);
		foreach (LineType lt in doc.LineTypes)
		{
			string d = Dec(lt.Description);
			if (d != lt.Description) { lt.Description = d; decoded++; }
		}
		notes.Add($"F decoded \\U+ strings: {decoded}; decoded table names: {names}; stashed true colors restored: {stashed}; mtext with background fill: {bg.Count}; byblock opaque -> bylayer: {transp}");
		// document custom properties, written as $CUSTOMPROPERTYTAG/$CUSTOMPROPERTY header pairs;
		// entries whose key or value contains a line break once decoded are skipped
		var userProps = new List<KeyValuePair<string, string>>();
		try
		{
			// A null key makes the pair be skipped, a null value becomes empty, and any exception
			// drops all properties with a note.
			Dictionary<string, string> customProps = doc.SummaryInfo?.Properties;
			if (customProps != null)
				foreach (KeyValuePair<string, string> kv in customProps)
				{
					string key = Dec(kv.Key), value = Dec(kv.Value ?? "");
					if (!string.IsNullOrEmpty(key) && key.IndexOfAny(new[] { '\r', '\n' }) < 0 && value.IndexOfAny(new[] { '\r', '\n' }) < 0)
						userProps.Add(new KeyValuePair<string, string>(key, value));
				}
		}
		catch (Exception e) { notes.Add("F custom properties skipped: " + e.GetType().Name); }
		try
		{
			using DxfWriter w = new DxfWriter(args[1], doc, binary);
			// All header variables are written, so the pass below can find the HEADER ENDSEC and
			// add custom properties before it.
			w.Configuration.WriteAllHeaderVariables = true;
			w.OnNotification += delegate (object s, NotificationEventArgs e) { notes.Add($"W {e.NotificationType}: {e.Message}"); };
			w.Write();
		}
		catch (Exception e)
		{
			System.Console.WriteLine("WRITE_FAILED " + e.GetType().Name + ": " + e.Message);
			return 1;
		}
		int dropped = 0, injected = 0, customAdded = 0;
		// Binary output skips this pass, so it keeps zero thickness groups and gets no fill or
		// custom properties.
		if (!binary)
		{
			// Text DXF alternates a group code line and a value line, so the loop below handles
			// lines in pairs.
			string[] inp = File.ReadAllLines(args[1], Encoding.UTF8);
			var outp = new List<string>(inp.Length + bg.Count * 8);
			string type = null;
			ulong h = 0;
			bool inEnt = false, bgPending = false;
			// Emits the fill groups at most once per pending MTEXT: 90 flags, 63 color index, 421
			// RGB only for true colors, and 45 scale, which falls back to 1.5 when not positive.
			void Flush()
			{
				if (!bgPending) return;
				bgPending = false;
				if (bg.TryGetValue(h, out var b))
				{
					outp.Add(" 90"); outp.Add(b.Flags.ToString());
					outp.Add(" 63"); outp.Add(b.Idx.ToString());
					if (b.True) { outp.Add("421"); outp.Add(b.Rgb.ToString()); }
					outp.Add(" 45"); outp.Add((b.Scale > 0 ? b.Scale : 1.5).ToString("R", CultureInfo.InvariantCulture));
					injected++;
				}
			}
			bool inHeader = false, hasCustom = false, inObjects = false;
			string prevCode = null, prevVal = null;
			for (int i = 0; i + 1 < inp.Length; i += 2)
			{
				string code = inp[i].Trim(), val = inp[i + 1];
				// Custom properties are injected only when the writer emitted none.
				if (code == "9" && inHeader && val.Trim() == "$CUSTOMPROPERTYTAG") hasCustom = true;
				// This runs before the ENDSEC pair is copied, so the properties land at the end of
				// HEADER.
				if (code == "0" && inHeader && val.Trim() == "ENDSEC")
				{
					inHeader = false;
					if (!hasCustom)
						foreach (KeyValuePair<string, string> kv in userProps)
						{
							outp.Add("  9"); outp.Add("$CUSTOMPROPERTYTAG");
							outp.Add("  1"); outp.Add(kv.Key);
							outp.Add("  9"); outp.Add("$CUSTOMPROPERTY");
							outp.Add("  1"); outp.Add(kv.Value);
							customAdded++;
						}
				}
				if (code == "2" && prevCode == "0" && prevVal == "SECTION" && val.Trim() == "HEADER") inHeader = true;
				// Each new section resets inObjects, so zero thickness groups are dropped in every
				// section except OBJECTS.
				if (code == "2" && prevCode == "0" && prevVal == "SECTION") inObjects = val.Trim() == "OBJECTS";
				prevCode = code; prevVal = val.Trim();
				// Each 0 group flushes any fill pending for the previous entity and resets the
				// handle; SECTION, ENDSEC and EOF do not start an entity.
				if (code == "0") { Flush(); type = val.Trim(); h = 0; bgPending = false; inEnt = type != "SECTION" && type != "ENDSEC" && type != "EOF"; }
				else if (code == "5" && inEnt && h == 0 && ulong.TryParse(val.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong v)) h = v;
				else if (code == "39" && inEnt && !inObjects && double.TryParse(val.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double th) && th == 0)
				{
					// a zero thickness is the default, so the group is left out
					dropped++; continue;
				}
				else if (bgPending && (code == "1001" || code == "101" || code == "102" || code == "100")) Flush();
				outp.Add(inp[i]); outp.Add(inp[i + 1]);
				// The fill becomes pending once the AcDbMText marker is copied, so it is written
				// before the next subclass marker, 101 or 102 group, xdata, or next 0 group.
				if (inEnt && type == "MTEXT" && code == "100" && val.Trim() == "AcDbMText") bgPending = bg.ContainsKey(h);
			}
			Flush();
			// An odd trailing line, which is not part of any pair, is copied unchanged.
			if ((inp.Length & 1) == 1) outp.Add(inp[^1]);
			// The file is rewritten in place as UTF-8 without a byte order mark.
			File.WriteAllLines(args[1], outp, new UTF8Encoding(false));
		}
		notes.Add($"F dropped thickness=0 tags: {dropped}; injected mtext background fill: {injected}; restored custom properties: {customAdded}/{userProps.Count}");
		System.Console.WriteLine($"OK src={src} out={doc.Header.Version} entities={doc.Entities.Count} read_ms={ms} total_ms={sw.ElapsedMilliseconds} notes={notes.Count}");
		var summary = new Dictionary<string, int>();
		// Identical notes are counted and printed once each, with their count.
		foreach (string n in notes) summary[n] = summary.TryGetValue(n, out int c) ? c + 1 : 1;
		foreach (var kv in summary) System.Console.WriteLine($"  x{kv.Value} {kv.Key}");
		return 0;
	}
}
