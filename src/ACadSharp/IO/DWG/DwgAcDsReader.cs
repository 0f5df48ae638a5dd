/*
 * Extracts per-handle byte payloads from an AcDs section into a dictionary keyed by handle. Read
 * parses the section header, reads the segment table that follows the "segidx" segment into
 * _segments, then reads the "datidx" entries. It groups those entries by data segment and resolves
 * each record in a "_data_" segment, either inline or through a blob reference spread across
 * "blob01" segments. All offsets are relative to the stream position when Read starts. Failures
 * are reported through the warn callback, and whatever was collected so far is returned instead of
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ACadSharp.IO.DWG
{
	internal sealed class DwgAcDsReader
	{
		private const int SegmentHeaderSize = 48;
		private const ushort SegmentSignature = 0xD5AC;
		private const uint BlobReferenceMarker = 0xBB106BB1;

		private readonly Stream _stream;
		private readonly Action<string> _warn;
		/// <summary>
		/// Segment table filled by Read; the other methods index into it, so it must be populated
		/// before readDataIndex, readDataSegment or readBlobReference run.
		/// </summary>
		private readonly List<(ulong StartOffset, uint Size)> _segments = new List<(ulong, uint)>();

		public DwgAcDsReader(Stream stream, Action<string> warn)
		{
			_stream = stream;
			_warn = warn;
		}

		public Dictionary<ulong, byte[]> Read()
		{
			Dictionary<ulong, byte[]> output = new Dictionary<ulong, byte[]>();
			try
			{
				BinaryReader sectionHeaderReader = new BinaryReader(_stream, Encoding.ASCII, true);
				// Every segment offset in the table is added to this position, so the stream must
				// sit at the section start when Read is called.
				long sectionStart = _stream.Position;
				uint recordType = sectionHeaderReader.ReadUInt32();
				int sizeOfData = sectionHeaderReader.ReadInt32();
				int unknown1 = sectionHeaderReader.ReadInt32();
				int versionNo = sectionHeaderReader.ReadInt32();
				int unknown2 = sectionHeaderReader.ReadInt32();
				int reserved1 = sectionHeaderReader.ReadInt32();
				int startOffset = sectionHeaderReader.ReadInt32();
				int reserved2 = sectionHeaderReader.ReadInt32();
				int segmentsAmount = sectionHeaderReader.ReadInt32();
				int unknown3 = sectionHeaderReader.ReadInt32();
				int dataIndexSegmentIndex = sectionHeaderReader.ReadInt32();
				int dataIndexCrc = sectionHeaderReader.ReadInt32();
				int reserved3 = sectionHeaderReader.ReadInt32();
				int reserved4 = sectionHeaderReader.ReadInt32();

				// Sections with a version below 2 yield an empty dictionary.
				if (versionNo < 2)
				{
					_warn?.Invoke($"AcDs section version {versionNo} not supported");
					return output;
				}

				_stream.Position = sectionStart + startOffset;
				SegmentHeader? segIdxHeader = readSegmentHeader();
				if (segIdxHeader == null)
				{
					return output;
				}
				if (segIdxHeader.Value.Name != "segidx")
				{
					_warn?.Invoke($"AcDs: expected segidx at offset {startOffset}, got '{segIdxHeader.Value.Name}'");
					return output;
				}

				// The segment table follows the 48-byte segidx header directly; each entry is an
				// 8-byte offset plus a 4-byte size.
				for (int i = 0; i < segmentsAmount; i++)
				{
					ulong segStartOffset = sectionHeaderReader.ReadUInt64();
					uint segSize = sectionHeaderReader.ReadUInt32();
					_segments.Add((segStartOffset, segSize));
				}

				if (dataIndexSegmentIndex < 0 || dataIndexSegmentIndex >= _segments.Count)
				{
					_warn?.Invoke($"AcDs: data index segment {dataIndexSegmentIndex} out of range");
					return output;
				}

				List<DataIndexEntry> dataIndex = readDataIndex(sectionStart, dataIndexSegmentIndex);

				Dictionary<uint, List<DataIndexEntry>> byDataSegment = new Dictionary<uint, List<DataIndexEntry>>();
				// Grouping by segment lets each data segment's header be read once. Entries with
				// segment 0 are dropped.
				foreach (DataIndexEntry e in dataIndex)
				{
					if (e.SegmentIndex == 0)
						continue;
					if (!byDataSegment.TryGetValue(e.SegmentIndex, out List<DataIndexEntry> bucket))
					{
						bucket = new List<DataIndexEntry>();
						byDataSegment[e.SegmentIndex] = bucket;
					}
					bucket.Add(e);
				}

				foreach (KeyValuePair<uint, List<DataIndexEntry>> bucket in byDataSegment)
				{
					uint segIdx = bucket.Key;
					if (segIdx >= _segments.Count)
					{
						_warn?.Invoke($"AcDs: segment index {segIdx} out of range");
						continue;
					}
					// A failure in one data segment is logged and skipped, so the other segments
					// still contribute to the output.
					try
					{
						readDataSegment(sectionStart, segIdx, bucket.Value, output);
					}
					catch (Exception ex)
					{
						_warn?.Invoke($"AcDs: data segment {segIdx} read failed: {ex.Message}");
					}
				}
			}
			catch (Exception ex)
			{
				_warn?.Invoke("AcDs: unexpected failure: " + ex.Message);
			}

			return output;
		}

		/// <summary>
		/// Consumes exactly 48 bytes (SegmentHeaderSize) when the signature matches and leaves the
		/// stream at the segment body. On a bad signature it has consumed only 2 bytes and returns
		/// null.
		/// </summary>
		private SegmentHeader? readSegmentHeader()
		{
			BinaryReader r = new BinaryReader(_stream, Encoding.ASCII, true);
			long start = _stream.Position;
			ushort sig = r.ReadUInt16();
			if (sig != SegmentSignature)
			{
				_warn?.Invoke($"AcDs: bad segment signature 0x{sig:x4} at offset 0x{start:x}");
				return null;
			}
			byte[] nameBytes = r.ReadBytes(6);
			// The name is a 6-byte ASCII field padded with NULs, such as "segidx" or "_data_".
			string name = Encoding.ASCII.GetString(nameBytes).TrimEnd('\0');
			int segIdx = r.ReadInt32();
			r.ReadInt32();
			int segSize = r.ReadInt32();
			r.ReadInt32();
			r.ReadInt32();
			r.ReadInt32();
			int sysAlign = r.ReadInt32();
			int objAlign = r.ReadInt32();
			r.ReadBytes(8);

			return new SegmentHeader(name, segIdx, segSize, sysAlign, objAlign);
		}
		private List<DataIndexEntry> readDataIndex(long sectionStart, int dataIndexSegmentIndex)
		{
			List<DataIndexEntry> rows = new List<DataIndexEntry>();
			(ulong startOffset, uint size) = _segments[dataIndexSegmentIndex];
			_stream.Position = sectionStart + (long)startOffset;
			SegmentHeader? header = readSegmentHeader();
			if (header == null || header.Value.Name != "datidx")
			{
				_warn?.Invoke($"AcDs: expected datidx at segment {dataIndexSegmentIndex}, got '{header?.Name}'");
				return rows;
			}

			BinaryReader r = new BinaryReader(_stream, Encoding.ASCII, true);
			// The count is followed by one skipped 4-byte field before the entries start.
			int entryCount = r.ReadInt32();
			r.ReadInt32();
			// Each entry is 12 bytes of segment, local offset and schema index.
			for (int i = 0; i < entryCount; i++)
			{
				uint dataSeg = r.ReadUInt32();
				uint localOffset = r.ReadUInt32();
				uint schemaIdx = r.ReadUInt32();
				rows.Add(new DataIndexEntry(dataSeg, localOffset, schemaIdx));
			}
			return rows;
		}

		private void readDataSegment(long sectionStart, uint segmentIndex,
									 List<DataIndexEntry> entries,
									 Dictionary<ulong, byte[]> output)
		{
			(ulong startOffset, uint size) = _segments[(int)segmentIndex];

			long absBase = sectionStart + (long)startOffset;
			_stream.Position = absBase;
			SegmentHeader? header = readSegmentHeader();
			if (header == null || header.Value.Name != "_data_")
			{
				_warn?.Invoke($"AcDs: expected _data_ at segment {segmentIndex}, got '{header?.Name}'");
				return;
			}

			// Record headers are located from the end of the 48-byte segment header, while object
			// data starts at ObjectDataAlignment times 16 from the segment start. For example, an
			// alignment of 0x20 puts object data at 0x200.
			long dataPage0 = absBase + SegmentHeaderSize;
			long objectDataStart = absBase + ((long)header.Value.ObjectDataAlignment << 4);
			long segEndOffset = absBase + header.Value.SegmentSize;

			List<DataRecordHeader> records = new List<DataRecordHeader>(entries.Count);
			BinaryReader r = new BinaryReader(_stream, Encoding.ASCII, true);
			// Each record header gives its size, skips 4 bytes, then gives a handle and an offset
			// into the object data area.
			foreach (DataIndexEntry entry in entries)
			{
				_stream.Position = dataPage0 + entry.LocalOffset;
				uint recHeaderSize    = r.ReadUInt32();
				r.ReadUInt32();
				ulong handle          = r.ReadUInt64();
				uint recLocalOffset   = r.ReadUInt32();
				records.Add(new DataRecordHeader(handle, recLocalOffset, recHeaderSize));
			}

			if (records.Count == 0)
				return;

			List<(DataRecordHeader hdr, long fileOffset)> resolved = new List<(DataRecordHeader, long)>();
			foreach (DataRecordHeader rec in records)
			{
				long fileOffset = objectDataStart + rec.RecordLocalOffset;
				resolved.Add((rec, fileOffset));
			}
			// Sorting by file offset lets each record's maximum length be the gap to the next
			// record, or to the segment end for the last one.
			resolved.Sort((a, b) => a.fileOffset.CompareTo(b.fileOffset));

			for (int i = 0; i < resolved.Count; i++)
			{
				(DataRecordHeader hdr, long recOffset) = resolved[i];
				long nextOffset = (i + 1 < resolved.Count) ? resolved[i + 1].fileOffset : segEndOffset;
				long maxRecordLen = nextOffset - recOffset;
				// A gap shorter than 4 bytes cannot hold the size prefix, so the record is
				// skipped.
				if (maxRecordLen < 4)
					continue;

				_stream.Position = recOffset;
				uint dataSize  = r.ReadUInt32();
				byte[] payload;
				// Example: a record at 0x1000 with the next at 0x1010 gives a maximum of 16. A
				// dataSize of 12 fits, since 12+4 ≤ 16. A dataSize of 13 is rejected unless it
				// equals the blob marker.
				if ((long)dataSize + 4 <= maxRecordLen)
				{
					payload = r.ReadBytes((int)dataSize);
				}
				else if (dataSize == BlobReferenceMarker)
				{
					// The stream is positioned just after the marker, where the blob descriptor
					// begins.
					payload = readBlobReference(sectionStart);
					if (payload == null) continue;
				}
				else
				{
					_warn?.Invoke($"AcDs: record handle 0x{hdr.Handle:x} has unreadable dataSize=0x{dataSize:x} (max=0x{maxRecordLen:x})");
					continue;
				}

				// Handle 0 is never stored, and for a repeated handle the first payload read is
				// kept.
				if (hdr.Handle != 0 && !output.ContainsKey(hdr.Handle))
					output[hdr.Handle] = payload;
			}
		}

		/// <summary>
		/// Assembles a blob by concatenating the used bytes of each listed blob01 page in table
		/// order. It returns null on any inconsistency, and the caller then skips the record.
		/// </summary>
		private byte[] readBlobReference(long sectionStart)
		{
			BinaryReader r = new BinaryReader(_stream, Encoding.ASCII, true);
			ulong totalLen = r.ReadUInt64();
			uint numPages = r.ReadUInt32();
			r.ReadUInt32();
			r.ReadUInt32();
			r.ReadUInt32();
			r.ReadUInt32();
			r.ReadUInt32();

			// Each page-table entry is 8 bytes, so the count is checked against the bytes left in
			// the stream before allocating or reading.
			long remaining = _stream.Length - _stream.Position;
			if ((long)numPages * 8 > remaining)
			{
				_warn?.Invoke($"AcDs: blob page count {numPages} exceeds available data, skipping");
				return null;
			}

			List<(uint seg, uint globalOffset)> table = new List<(uint, uint)>((int)numPages);
			for (int i = 0; i < (int)numPages; i++)
			{
				uint seg = r.ReadUInt32();
				uint globalOff = r.ReadUInt32();
				table.Add((seg, globalOff));
			}

			// The declared length must fit in an int-sized array and cannot exceed the whole
			// stream.
			if (totalLen > int.MaxValue || totalLen > (ulong)_stream.Length)
			{
				_warn?.Invoke($"AcDs: blob too large ({totalLen} bytes), skipping");
				return null;
			}

			byte[] buf = new byte[totalLen];
			long outPos = 0;
			// Only the segment number of each pair is used to locate the page. Each visit moves
			// the stream to that segment.
			foreach ((uint seg, _) in table)
			{
				if (seg >= _segments.Count)
				{
					_warn?.Invoke($"AcDs: blob page segment {seg} out of range");
					return null;
				}
				ulong segOff = _segments[(int)seg].StartOffset;
				_stream.Position = sectionStart + (long)segOff;

				SegmentHeader? h = readSegmentHeader();
				if (h == null || h.Value.Name != "blob01")
				{
					_warn?.Invoke($"AcDs: expected blob01 at segment {seg}, got '{h?.Name}'");
					return null;
				}

				// After the blob01 header come 16 skipped bytes, then a local offset, 4 more
				// skipped bytes, and the count of bytes used in this page.
				r.ReadUInt64();
				r.ReadUInt64();
				int localOffset  = r.ReadInt32();
				r.ReadInt32();
				ulong bytesUsed   = r.ReadUInt64();

				// This stops pages from writing past totalLen. If the pages hold fewer bytes than
				// totalLen, the rest of the buffer stays zero.
				if (outPos + (long)bytesUsed > buf.Length)
				{
					_warn?.Invoke($"AcDs: blob page overflow (page {localOffset})");
					return null;
				}
				byte[] data = r.ReadBytes((int)bytesUsed);
				Array.Copy(data, 0, buf, outPos, data.Length);
				outPos += data.Length;
			}
			return buf;
		}

		/// <summary>
		/// Parsed 48-byte segment header. ObjectDataAlignment is counted in 16-byte units.
		/// </summary>
		private readonly struct SegmentHeader
		{
			public readonly string Name;
			public readonly int SegmentIndex;
			public readonly int SegmentSize;
			public readonly int SystemDataAlignment;
			public readonly int ObjectDataAlignment;
			public SegmentHeader(string name, int segmentIndex, int segmentSize, int sys, int obj)
			{
				Name = name;
				SegmentIndex = segmentIndex;
				SegmentSize = segmentSize;
				SystemDataAlignment = sys;
				ObjectDataAlignment = obj;
			}
		}

		/// <summary>
		/// One datidx row, where LocalOffset is measured from the end of the data segment's 48-byte
		/// header.
		/// </summary>
		private readonly struct DataIndexEntry
		{
			public readonly uint SegmentIndex;
			public readonly uint LocalOffset;
			public readonly uint SchemaIndex;
			public DataIndexEntry(uint segmentIndex, uint localOffset, uint schemaIndex)
			{
				SegmentIndex = segmentIndex;
				LocalOffset = localOffset;
				SchemaIndex = schemaIndex;
			}
		}

		/// <summary>
		/// Per-record header inside a _data_ segment, where RecordLocalOffset is measured from the
		/// segment's object data start.
		/// </summary>
		private readonly struct DataRecordHeader
		{
			public readonly ulong Handle;
			public readonly uint RecordLocalOffset;
			public readonly uint EntrySize;
			public DataRecordHeader(ulong handle, uint localOffset, uint entrySize)
			{
				Handle = handle;
				RecordLocalOffset = localOffset;
				EntrySize = entrySize;
			}
		}
	}
}
