using ACadSharp.IO.DWG.FileHeaders;
using System;
using System.Collections.Generic;

namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// The file header of a pre-R13 drawing: where its sections and tables lie, and the handles
	/// given to its tables and entries, which the file does not hold.
	/// </summary>
	internal class DwgFileHeaderAC09
	{
		/// <summary>
		/// Where a table's entries lie: entry i starts at Seeker + i * ItemSize.
		/// </summary>
		public struct TableDescriptor
		{
			public short ItemSize { get; set; }

			public short Count { get; set; }

			public int Seeker { get; set; }

			public bool IsEmpty { get { return this.Count <= 0 || this.ItemSize <= 0 || this.Seeker <= 0; } }
		}

		/// <summary>
		/// The tables in the order their handles follow; the first five descriptors of the file
		/// header are those of the first five names.
		/// </summary>
		private static readonly string[] _tableNames = { "BLOCK_RECORD", "LAYER", "STYLE", "LTYPE", "VIEW", "UCS", "VPORT", "APPID", "DIMSTYLE", "VX" };

		public DwgSectionLocatorRecord EntitiesSection { get; } = new DwgSectionLocatorRecord();

		public DwgSectionLocatorRecord BlocksSection { get; } = new DwgSectionLocatorRecord();

		public DwgSectionLocatorRecord ExtrasSection { get; } = new DwgSectionLocatorRecord();

		/// <summary>
		/// Descriptors by table name; DwgHeaderReaderAC09 adds those it reads.
		/// </summary>
		public Dictionary<string, TableDescriptor> Tables { get; } = new Dictionary<string, TableDescriptor>();

		public short HeaderVariablesCount { get; private set; }

		/// <summary>
		/// Where the header variables start, right after the file header's table descriptors.
		/// </summary>
		public long HeaderVariablesSeeker { get; private set; }

		/// <summary>
		/// The table handles are 1 to 10 and the two spaces 11 and 12; entry i of the table at
		/// position t has (t + 1) * 0x10000 + i, and the entities start above them all.
		/// </summary>
		public ulong ModelSpaceHandle { get { return (ulong)_tableNames.Length + 1; } }

		public ulong PaperSpaceHandle { get { return (ulong)_tableNames.Length + 2; } }

		public ulong FirstEntityHandle { get { return (ulong)(_tableNames.Length + 1) << 16; } }

		/// <summary>
		/// Reads the file header from just after the version string.
		/// </summary>
		public void Read(DwgStreamReaderAC09 reader)
		{
			reader.Position = 0x11;
			this.HeaderVariablesCount = reader.ReadShort();
			reader.ReadByte();

			int entitiesStart = reader.ReadInt();
			int entitiesEnd = reader.ReadInt();
			this.EntitiesSection.Seeker = entitiesStart;
			this.EntitiesSection.Size = Math.Max(0, entitiesEnd - entitiesStart);

			this.BlocksSection.Seeker = reader.ReadInt();
			this.BlocksSection.Size = reader.ReadInt() & 0xFFFFFF;
			this.ExtrasSection.Seeker = reader.ReadInt();
			this.ExtrasSection.Size = reader.ReadInt() & 0xFFFFFF;

			for (int i = 0; i < 5; i++)
			{
				TableDescriptor descriptor = new TableDescriptor();
				descriptor.ItemSize = reader.ReadShort();
				descriptor.Count = reader.ReadShort();
				reader.ReadShort();
				descriptor.Seeker = reader.ReadInt();
				this.Tables[_tableNames[i]] = descriptor;
			}

			this.HeaderVariablesSeeker = reader.Position;
		}

		public ulong GetTableHandle(string name)
		{
			return (ulong)this.getTableIndex(name) + 1;
		}

		public ulong GetEntryHandle(string name, int index)
		{
			if (index < 0 || index > ushort.MaxValue)
			{
				throw new ArgumentOutOfRangeException(nameof(index), index, "No entry of the table " + name + " has this index");
			}

			return ((ulong)this.getTableIndex(name) + 1 << 16) + (ulong)index;
		}

		private int getTableIndex(string name)
		{
			int index = Array.IndexOf(_tableNames, name);

			if (index < 0)
			{
				throw new ArgumentException("Unknown table " + name, nameof(name));
			}

			return index;
		}
	}
}
