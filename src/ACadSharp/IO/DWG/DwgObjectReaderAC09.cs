/*
 * Reads the symbol tables, block definitions and entities of an AC1009-era drawing from a
 * positioned stream reader, and turns each record into a template that it registers with the
 * document builder. Read runs in a fixed order: readTables fills the symbol tables and the
 * block-record index, readBlocks walks each block's entity chain, and the entities section is read
 * into model space last. Table entries take their handles from the file header. Entities take
 * sequential handles from a counter, so read order decides each entity's handle. Per-entity header
 * values are kept in fields for the type readers to use, and a complex-owner field links vertices,
 * attributes and sequence ends to the polyline or insert read before them.
 */
using ACadSharp.Attributes;
using ACadSharp.Blocks;
using ACadSharp.Entities;
using ACadSharp.IO.DWG.FileHeaders;
using ACadSharp.IO.Templates;
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using ACadSharp.XData;
using CSMath;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// Holds the state of the entity currently being read in fields, so its private readers only
	/// work when called in stream order, one record after another.
	/// </summary>
	internal class DwgObjectReaderAC09 : DwgSectionIO
	{
		public override string SectionName { get { return DwgSectionDefinition.AcDbObjects; } }

		//
		// Bit flags that determine what optional data is present in entities
		//
		private const byte _hasColor = 0x01;
		private const byte _hasLineType = 0x02;
		private const byte _hasElevation = 0x04;
		private const byte _hasThickness = 0x08;
		/// <summary>
		/// When this bit is set, the header carries a length-prefixed handle that is read and
		/// discarded; the entity's handle always comes from the _nextHandle counter instead.
		/// </summary>
		private const byte _hasHandle = 0x20;
		/// <summary>
		/// Only honoured when R11Plus is true. It announces one extra byte whose bits are tested
		/// against _hasExtendedData and _hasViewport.
		/// </summary>
		private const byte _hasExtraFlags = 0x40;
		private const byte _hasAttributes = 0x80;

		//Flag to indicate presence of xdata
		private const byte _hasExtendedData = 0x2;

		//Flag to indicate presence of viewport data
		private const byte _hasViewport = 0x4;

		//
		// Useful constants
		//
		private const ushort _crcSeed = 0xC0C1;

		//
		// Entity types
		//
		private enum EntityType : byte
		{
			/// <summary>
			/// Values match the type byte at the start of each entity record. readEntities skips
			/// any type byte with its high bit set before casting, so such a record never maps to a
			/// member.
			/// </summary>
			LINE = 1,           // 1
			POINT,              // 2
			CIRCLE,             // 3
			SHAPE,              // 4
			/// <summary>
			/// REPEAT, ENDREP and LOAD have no reader here and fall to the not-implemented notice
			/// in readEntity.
			/// </summary>
			REPEAT,             // 5
			ENDREP,             // 6
			TEXT,               // 7
			ARC,                // 8
			TRACE,              // 9
			LOAD,               // 10
			SOLID,              // 11
			BLOCK,              // 12
			ENDBLK,             // 13
			INSERT,             // 14
			ATTDEF,             // 15
			ATTRIB,             // 16
			SEQEND,             // 17
			/// <summary>
			/// JUMP is handled by readEntities itself and never reaches readEntity.
			/// </summary>
			JUMP,               // 18
			POLYLINE,           // 19
			VERTEX,             // 20
			LINE3D,             // 21
			FACE3D,             // 22
			DIMENSION,          // 23
			VIEWPORT,           // 24
		}

		private readonly DwgDocumentBuilder _builder;
		private readonly DwgStreamReaderAC09 _reader;
		private readonly DwgFileHeaderAC09 _fileHeader;

		/// <summary>
		/// Entity handle counter. It starts at the header's first entity handle and advances once
		/// per readCommonEntityData call, so block entities are numbered before model-space
		/// entities, in stream order.
		/// </summary>
		private ulong _nextHandle;

		/// <summary>
		/// Second byte of the current record, set by readEntities before readEntity runs; the bits
		/// defined above are tested against it.
		/// </summary>
		private byte _entityFlags;
		/// <summary>
		/// 16-bit option mask from the common header. Each entity reader gives its bits their own
		/// meaning through hasOption, and each set bit means one more optional field follows in the
		/// stream.
		/// </summary>
		private ushort _entityOptions;
		/// <summary>
		/// Fields from here to _entityExtendedData are reset by readCommonEntityHeader for every
		/// entity, so a value never leaks from one record into the next.
		/// </summary>
		private Color? _entityColor;
		private short _entityLayer;
		private int? _entityLineType;
		private double _entityElevation;
		private double _entityThickness;
		private short _entitySize;
		private ExtendedDataDictionaryTemplate _entityExtendedData;
		/// <summary>
		/// Stream offset of the current record, used only in warning messages.
		/// </summary>
		private long _entityStart;
		/// <summary>
		/// Set when the header carried the viewport word; readEntity then moves model-space
		/// entities to the paper-space record.
		/// </summary>
		private bool _isPaperSpace;
		/// <summary>
		/// Open polyline or insert that following VERTEX, ATTRIB and SEQEND records attach to; any
		/// other entity type clears it.
		/// </summary>
		private ICadOwnerTemplate _complexOwner;

		/// <summary>
		/// Block-record templates keyed by their index in the BLOCK_RECORD table. Entries named
		/// like the model or paper space map to the shared space templates.
		/// </summary>
		private readonly Dictionary<int, CadBlockRecordTemplate> _blockRecords = new Dictionary<int, CadBlockRecordTemplate>();
		/// <summary>
		/// Raw 32-bit block addresses keyed by the same index; resolveBlockAddress turns them into
		/// stream offsets.
		/// </summary>
		private readonly Dictionary<int, uint> _blockAddresses = new Dictionary<int, uint>();
		private CadBlockRecordTemplate _modelSpaceTemplate;
		private CadBlockRecordTemplate _paperSpaceTemplate;

		/// <summary>
		/// Maps the handle of a table entry dropped for repeating an earlier name to the handle of
		/// that earlier entry. getEntryHandle and readTables redirect references through it.
		/// </summary>
		private readonly Dictionary<ulong, ulong> _repeatedEntries = new Dictionary<ulong, ulong>();

		public DwgObjectReaderAC09(ACadVersion version, DwgDocumentBuilder builder, DwgStreamReaderAC09 reader, DwgFileHeaderAC09 fileHeader) : base(version)
		{
			this._builder = builder;
			this._reader = reader;
			this._fileHeader = fileHeader;
			// Entity handles continue from this value, so all entities get handles distinct from
			// those the header gives to table entries.
			this._nextHandle = fileHeader.FirstEntityHandle;
		}

		/// <summary>
		/// Tables must be read first: readBlocks needs _blockRecords and _blockAddresses, and the
		/// entities pass needs _modelSpaceTemplate.
		/// </summary>
		public void Read()
		{
			this.readTables();
			this.readBlocks();

			DwgSectionLocatorRecord section = this._fileHeader.EntitiesSection;

			// A missing or zero-sized entities section leaves model space empty and raises no
			// warning.
			if (section.Seeker > 0 && section.Size > 0)
			{
				this.readEntities(section.Seeker, section.Seeker + section.Size, this._modelSpaceTemplate);
			}
		}

		/// <summary>
		/// Reads length + 2 bytes from start, computes the CRC of the first length bytes with the
		/// fixed seed, and compares it with the two trailing bytes read low byte first. For a
		/// 20-byte entity, length is 18 and bytes 18 and 19 hold the stored value. It moves the
		/// reader, so callers reposition afterwards. A mismatch is only a warning.
		/// </summary>
		private void checkCrc(long start, long length, string name)
		{
			// Skipped for files before R11 and when the configuration turns CRC checking off.
			if (!this.R11Plus || !this._builder.Configuration.CrcCheck) return;

			this._reader.Position = start;
			byte[] data = this._reader.ReadBytes((int)length + 2);
			ushort crc = CRC8StreamHandler.GetCRCValue(_crcSeed, data, 0, length);
			ushort endBytes = (ushort)(data[length] | data[length + 1] << 8);

			if (crc != endBytes)
			{
				this._builder.Notify("Invalid crc for " + name, NotificationType.Warning);
			}
		}

		/// <summary>
		/// Post-increment: returns the current value and then advances, so the first entity gets
		/// exactly the header's first handle.
		/// </summary>
		private ulong nextHandle()
		{
			return this._nextHandle++;
		}

		/// <summary>
		/// The low 24 bits are the offset. The section start is added when the top byte has the
		/// 0x40 bit or when the offset lies below the section start. With a blocks seeker of
		/// 0x1000, raw 0x40000010 gives 0x1010; raw 0x00002000 stays 0x2000.
		/// </summary>
		private long resolveBlockAddress(uint raw)
		{
			DwgSectionLocatorRecord section = this._fileHeader.BlocksSection;
			long offset = raw & 0xFFFFFF;

			if ((raw >> 24 & 0x40) != 0 || offset < section.Seeker)
			{
				offset += section.Seeker;
			}

			return offset;
		}

		/// <summary>
		/// Unlike resolveBlockAddress, the whole top byte must equal 0x40 or 0x80 to select the
		/// blocks or extras section; any other value is an absolute offset. With an extras seeker
		/// of 0x5000, raw 0x80000020 gives 0x5020.
		/// </summary>
		private long resolveJumpAddress(uint raw)
		{
			long offset = raw & 0xFFFFFF;
			uint flags = raw >> 24;

			if (flags == 0x40)
			{
				return this._fileHeader.BlocksSection.Seeker + offset;
			}

			if (flags == 0x80)
			{
				return this._fileHeader.ExtrasSection.Seeker + offset;
			}

			return offset;
		}

		/// <summary>
		/// Each address belongs to a record kept by readBlockRecord, including the two space
		/// records. The walk passes end = -1, so it stops at the block's ENDBLK or at the first
		/// invalid or repeated position.
		/// </summary>
		private void readBlocks()
		{
			foreach (var item in this._blockAddresses)
			{
				// Addresses without a matching record are skipped silently.
				if (!this._blockRecords.TryGetValue(item.Key, out CadBlockRecordTemplate template))
					continue;

				long offset = this.resolveBlockAddress(item.Value);
				// Only the blocks section is accepted as a start here, even though readEntities
				// later follows jumps into other sections.
				if (offset < this._fileHeader.BlocksSection.Seeker
					|| offset >= this._fileHeader.BlocksSection.Seeker + this._fileHeader.BlocksSection.Size)
				{
					this._builder.Notify("Address of the block " + template.CadObject.Name + " is outside the blocks section", NotificationType.Warning);
					continue;
				}

				this.readEntities(offset, -1, template);
			}
		}

		/// <summary>
		/// Walks a chain of entity records from start. JUMP records redirect the walk, and back
		/// holds the position after the most recent JUMP so the walk can return there. The offsets
		/// set stops loops: a revisited position, or one outside every known section, ends the walk
		/// unless a return point is still pending.
		/// </summary>
		private void readEntities(long start, long end, CadBlockRecordTemplate owner)
		{
			HashSet<long> offsets = new HashSet<long>();

			long position = start;
			long back = -1;
			// Cleared so that an open polyline or insert from an earlier chain cannot adopt
			// records from this one.
			this._complexOwner = null;

			while (position != end)
			{
				if (!this.isInSection(position) || !offsets.Add(position))
				{
					// The jump target is unusable or already visited, so the walk resumes after
					// the JUMP record, if that position is new.
					if (back > 0 && offsets.Add(back))
					{
						position = back;
						back = -1;
						continue;
					}

					//Repeated entity, stop the reading
					if (end > 0)
					{
						this._builder.Notify(string.Format("The entities end at {0} instead of {1}", position, end), NotificationType.Warning);
					}
					break;
				}

				this._reader.Position = position;

				// Every record begins with a 4-byte prefix of type, flags and a size that counts
				// the whole record; the type body starts at position + 4.
				byte type = this._reader.ReadByte();
				this._entityFlags = this._reader.ReadByte();
				this._entitySize = this._reader.ReadShort();
				this._entityStart = position;

				// A size below 4 could not hold the prefix and would never advance the walk, and a
				// size past the stream end cannot be read, so either one ends the walk.
				if (this._entitySize < 4 || position + this._entitySize > this._reader.Stream.Length)
				{
					this._builder.Notify(string.Format("Invalid size {0} for the entity at {1}", this._entitySize, position), NotificationType.Warning);
					break;
				}
				long end_position = position + this._entitySize;

				// High-bit types mark erased records, which are stepped over by their size.
				if ((type & 0x80) != 0)
				{
					//Erased
					position = end_position;
					continue;
				}

				switch (type)
				{
					// The JUMP body is a 32-bit raw address; the position after the JUMP is kept
					// as the return point.
					case (byte)EntityType.JUMP:
						back = end_position;
						position = this.resolveJumpAddress((uint)this._reader.ReadInt());
						break;
					default:
						CadTemplate template = null;
						try
						{
							// The CRC covers all but the last two bytes of the record.
							this.checkCrc(position, this._entitySize - 2, $"the entity at {position}");

							// checkCrc moved the reader, so it is put back just after the 4-byte
							// prefix before the type body is read.
							this._reader.Position = position + 4;
							template = this.readEntity((EntityType)type, owner);
						}
						catch (Exception ex)
						{
							// When failsafe is on, a broken record yields a null template and the
							// walk continues at the next record by its size.
							if (!this._builder.Configuration.Failsafe)
							{
								throw;
							}
							this._builder.Notify($"Could not read the entity {(EntityType)type} at {position}", NotificationType.Error, ex);
						}

						// ENDBLK closes a block chain. In model space an ENDBLK does not stop the
						// walk.
						if (owner != this._modelSpaceTemplate && template?.CadObject is BlockEnd)
						{
							//Finish reading the block
							this._complexOwner = null;
							return;
						}

						//Go to the next entity
						position = end_position;

						// Reaching the exact end of the extras section with a return point pending
						// resumes after the JUMP that led there.
						if (position == this._fileHeader.ExtrasSection.Seeker + this._fileHeader.ExtrasSection.Size && back > 0)
						{
							position = back;
							back = -1;
						}
						break;
				}
			}
			this._complexOwner = null;
		}

		private bool isInSection(long position)
		{
			return this.isInSection(position, this._fileHeader.EntitiesSection)
				|| this.isInSection(position, this._fileHeader.BlocksSection)
				|| this.isInSection(position, this._fileHeader.ExtrasSection);
		}

		private bool isInSection(long position, DwgSectionLocatorRecord section)
		{
			// A zero seeker marks an absent section, which then contains no positions.
			return section.Seeker > 0 && position >= section.Seeker && position < section.Seeker + section.Size;
		}

		/// <summary>
		/// Reads the common header, dispatches the body to the type reader, then links the result
		/// to its owner and registers it. A null result from any reader means nothing is
		/// registered.
		/// </summary>
		private CadTemplate readEntity(EntityType type, CadBlockRecordTemplate owner)
		{
			this.readCommonEntityHeader(type);

			CadTemplate template;
			switch (type)
			{
				case EntityType.LINE:
				case EntityType.LINE3D:
					template = this.readLine(type);
					break;
				case EntityType.POINT:
					template = this.readPoint();
					break;
				case EntityType.CIRCLE:
					template = this.readCircle();
					break;
				case EntityType.SHAPE:
					template = this.readShape();
					break;
				case EntityType.TEXT:
					template = this.readText();
					break;
				case EntityType.ARC:
					template = this.readArc();
					break;
				case EntityType.TRACE:
				case EntityType.SOLID:
					template = this.readSolid();
					break;
				case EntityType.BLOCK:
					template = this.readBlock(owner);
					break;
				case EntityType.ENDBLK:
					template = this.readEndBlock(owner);
					break;
				case EntityType.INSERT:
					template = this.readInsert();
					break;
				case EntityType.ATTDEF:
					template = this.readAttributeDefinition();
					break;
				case EntityType.ATTRIB:
					template = this.readAttribute();
					break;
				case EntityType.SEQEND:
					template = this.readSeqend();
					break;
				case EntityType.POLYLINE:
					template = this.readPolyline();
					break;
				case EntityType.VERTEX:
					template = this.readVertex();
					break;
				case EntityType.FACE3D:
					template = this.read3dFace();
					break;
				case EntityType.DIMENSION:
					template = this.readDimension();
					break;
				case EntityType.VIEWPORT:
					template = this.readViewport();
					break;
				default:
					this._builder.Notify($"Entity not implemented: {type}", NotificationType.NotImplemented);
					return null;
			}

			this.checkEntityEnd(template);

			// Block and BlockEnd get their owner inside their readers. Vertices and attributes are
			// linked to the complex owner inside their readers and leave it open so several can
			// follow. SEQEND closes it. Every other entity closes any open complex and is attached
			// to the block record passed in.
			switch (template?.CadObject)
			{
				case null:
					return null;
				case Block _:
				case BlockEnd _:
					break;
				case Seqend _:
					this._complexOwner = null;
					break;
				case Vertex _:
				case AttributeEntity _:
					break;
				default:
					this._complexOwner = null;

					//Acknowledge the paper space
					CadBlockRecordTemplate ot = owner;
					// Entities whose header marked a viewport are moved from model space to the
					// paper-space record.
					if (owner == this._modelSpaceTemplate && this._isPaperSpace) ot = this._paperSpaceTemplate;

					template.OwnerHandle = ot.CadObject.Handle;
					ot.OwnedObjectsHandlers.Add(template.CadObject.Handle);

					//Linking for variable objects
					if (template is CadPolyLineTemplate || (template is CadInsertTemplate && (this._entityFlags & _hasAttributes) != 0))
					{
						this._complexOwner = (ICadOwnerTemplate)template;
					}
					break;
			}

			// Registered only after ownership is set, so the builder receives the links in place.
			this._builder.AddTemplate(template);

			return template;
		}


		/// <summary>
		/// Reads the variable part of the header in file order: layer index, options, the optional
		/// R11 extra byte with its xdata, color, linetype, thickness and elevation, handle and
		/// viewport word. Each part is present only when its flag bit is set, so changing the order
		/// would misalign every later field.
		/// </summary>
		private void readCommonEntityHeader(EntityType type)
		{
			//reset entityData
			this._entityColor = null;
			this._entityLineType = null;
			this._entityElevation = 0.0;
			this._entityThickness = 0.0;
			this._entityExtendedData = null;
			this._isPaperSpace = false;

			// Kept as a table index; readCommonEntityData resolves it to a LAYER handle.
			this._entityLayer = this._reader.ReadShort();
			this._entityOptions = (ushort) this._reader.ReadShort();

			byte entityExtraFlags = 0;

			//process extended data
			if (this.R11Plus && (this._entityFlags & _hasExtraFlags) != 0)
			{
				entityExtraFlags = this._reader.ReadByte();
				
				if ((entityExtraFlags & _hasExtendedData) != 0)
				{
					this.readExtendedData();
				}
			}

			if ((this._entityFlags & _hasColor) != 0)
			{
				this._entityColor = this.readColor(this._reader.ReadByte());
			}

			if ((this._entityFlags & _hasLineType) != 0)
			{
				// The linetype index is two bytes wide in R11 files and one byte wide in older
				// files.
				if (this.R11Plus)
				{
					this._entityLineType = this._reader.ReadShort();
				}
				else
				{
					this._entityLineType = this._reader.ReadByte();
				}
			}

			//New in AC1009 or later
			//in AC1009 unused in linetype, unused in plane entities (lines...)
			//every entity has elevation. Excluding LINE, POINT, FACE3D
			bool hasElevation = (this._entityFlags & _hasElevation) != 0
				&& type != EntityType.LINE
				&& type != EntityType.POINT
				&& type != EntityType.LINE3D
				&& type != EntityType.FACE3D;

			bool hasThickness = (this._entityFlags & _hasThickness) != 0;

			//in AC1009 unused in linetype, and every entity has thickness. 
			// Every version stores elevation before thickness.
			if (hasElevation)
			{
				this._entityElevation = this._reader.ReadDouble();
			}

			if (hasThickness)
			{
				this._entityThickness = this._reader.ReadDouble();
			}

			if ((this._entityFlags & _hasHandle) != 0)
			{
				//The handles are not readed here, they are read in order
				byte handleSize = this._reader.ReadByte();
				// The handle bytes are consumed only to move the reader past them.
				this._reader.ReadBytes(handleSize);
			}

			if ((entityExtraFlags & _hasViewport) != 0)
			{
				// The viewport word's value is discarded; only its presence matters.
				this._reader.ReadShort();
				this._isPaperSpace = true;
			}
		}

		/// <summary>
		/// Must run exactly once per entity, because it takes the next handle from the counter. The
		/// layer and linetype indexes become handles through getEntryHandle, and xdata from the
		/// header is copied into the template keyed by APPID handle.
		/// </summary>
		private void readCommonEntityData(CadEntityTemplate template)
		{
			template.CadObject.Handle = this.nextHandle();
			template.LayerHandle = this.getEntryHandle("LAYER", this._entityLayer);

			if (this._entityColor.HasValue)
			{
				template.CadObject.Color = this._entityColor.Value;
			}

			if (this._entityLineType.HasValue)
			{
				template.LineTypeHandle = this.getEntryHandle("LTYPE", this._entityLineType.Value);

				// When the linetype index names no table entry, IsByBlockLineType decides whether
				// LtypeFlags becomes 1 or 0.
				if (!template.LineTypeHandle.HasValue)
				{
					template.LtypeFlags = (byte)(DwgHeaderReaderAC09.IsByBlockLineType(this._version, this._entityLineType.Value) ? 1 : 0);
				}
			}

			//Join the extended datas
			if (this._entityExtendedData != null)
			{

				foreach (var item in this._entityExtendedData)
				{
					template.EDataTemplate.Add(item.Key, item.Value);

				}
			}
		}

		/// <summary>
		/// Reads a size-prefixed list of records whose codes are 1000 plus a byte, so byte 0 gives
		/// 1000, an ASCII string. Each registered-application record starts or reopens the list
		/// that following records go into; records before the first one have no list and are
		/// dropped.
		/// </summary>
		private void readExtendedData()
		{
			short size = this._reader.ReadShort();
			long end = this._reader.Position + size;

			this._entityExtendedData = new ExtendedDataDictionaryTemplate();
			List<ExtendedDataRecord> records = null;

			while (this._reader.Position < end)
			{
				DxfCode type = (DxfCode)(1000 + this._reader.ReadByte());

				ExtendedDataRecord record;
				switch (type)
				{
					case DxfCode.ExtendedDataAsciiString:
						byte length = this._reader.ReadByte();
						record = new ExtendedDataString(this._reader.ReadFixedText(length));
						break;
					case DxfCode.ExtendedDataRegAppName:
						short appIdIndex = this._reader.ReadShort();
						// An APPID index that does not resolve becomes key 0, so all such groups
						// share one list.
						var table_id = this.getEntryHandle("APPID", appIdIndex).GetValueOrDefault();

						// A repeated application reuses its earlier list through the out
						// parameter, so its new records are appended there.
						if (this._entityExtendedData.TryGetValue(table_id, out records))
						{
							continue;
						}

						records = new List<ExtendedDataRecord>();
						this._entityExtendedData.Add(table_id, records);

						continue;
					case DxfCode.ExtendedDataControlString:
						record = new ExtendedDataControlString(this._reader.ReadByte() != 0);
						break;
					case DxfCode.ExtendedDataLayerName:
						record = new ExtendedDataLayer(this.getEntryHandle("LAYER", this._reader.ReadShort()).GetValueOrDefault());
						break;
					case DxfCode.ExtendedDataBinaryChunk:
						byte chunkLength = this._reader.ReadByte();
						record = new ExtendedDataBinaryChunk(this._reader.ReadBytes(chunkLength));
						break;
					case DxfCode.ExtendedDataHandle:
						ulong value = 0;
						// Eight bytes are combined with the first byte most significant; bytes
						// ending 01 2A after six zeros give 0x12A.
						foreach (byte item in this._reader.ReadBytes(8))
						{
							value = value << 8 | item;
						}
						record = new ExtendedDataHandle(value);
						break;
					case DxfCode.ExtendedDataXCoordinate:
						record = new ExtendedDataCoordinate(this._reader.Read3RawDouble());
						break;
					case DxfCode.ExtendedDataWorldXCoordinate:
						record = new ExtendedDataWorldCoordinate(this._reader.Read3RawDouble());
						break;
					case DxfCode.ExtendedDataWorldXDisp:
						record = new ExtendedDataDisplacement(this._reader.Read3RawDouble());
						break;
					case DxfCode.ExtendedDataWorldXDir:
						record = new ExtendedDataDirection(this._reader.Read3RawDouble());
						break;
					case DxfCode.ExtendedDataReal:
						record = new ExtendedDataReal(this._reader.ReadDouble());
						break;
					case DxfCode.ExtendedDataDist:
						record = new ExtendedDataDistance(this._reader.ReadDouble());
						break;
					case DxfCode.ExtendedDataScale:
						record = new ExtendedDataScale(this._reader.ReadDouble());
						break;
					case DxfCode.ExtendedDataInteger16:
						record = new ExtendedDataInteger16(this._reader.ReadShort());
						break;
					case DxfCode.ExtendedDataInteger32:
						record = new ExtendedDataInteger32(this._reader.ReadInt());
						break;
					// An unknown code makes the rest of the block unreadable, so the reader jumps
					// to its end and keeps the records read so far.
					default:
						this._builder.Notify("Unknown code for extended data: " + type, NotificationType.Warning);
						this._reader.Position = end;
						return;
				}

				records?.Add(record);
			}

			//Go to the end of the xdata for the next entities
			this._reader.Position = end;
		}

		private void checkEntityEnd(CadTemplate template)
		{
		}

		/// <summary>
		/// Tests the current entity's option mask; the meaning of each bit depends on which reader
		/// asks.
		/// </summary>
		private bool hasOption(int flag)
		{
			return (this._entityOptions & flag) != 0;
		}

		private Color readColor(byte value)
		{
			// Index 0 means ByBlock; any other byte becomes an indexed color.
			if (value == 0)
				return Color.ByBlock;

			return new Color(value);
		}

		/// <summary>
		/// Z comes from the header elevation, which is 0 when the header had none because of the
		/// reset.
		/// </summary>
		private XYZ readPlanePoint()
		{
			XY xy = this._reader.Read2RawDouble();
			return new XYZ(xy.X, xy.Y, this._entityElevation);
		}

		/// <summary>
		/// Z is read from the stream only when the entity's elevation flag bit is clear; when it is
		/// set, Z is 0.
		/// </summary>
		private XYZ readPoint3D()
		{
			XY xy = this._reader.Read2RawDouble();

			//elevation is stored only in the first point in polylines
			double z = (this._entityFlags & _hasElevation) != 0 ? 0 : this._reader.ReadDouble();

			return new XYZ(xy.X, xy.Y, z);
		}

		/// <summary>
		/// Every corner uses readPoint3D, so each corner carries its own Z under the rule described
		/// there.
		/// </summary>
		private CadTemplate read3dFace()
		{
			Face3D face3D = new Face3D();
			CadEntityTemplate template = new CadEntityTemplate(face3D);

			this.readCommonEntityData(template);

			face3D.FirstCorner = this.readPoint3D();
			face3D.SecondCorner = this.readPoint3D();
			face3D.ThirdCorner = this.readPoint3D();
			face3D.FourthCorner = this.readPoint3D();

			// Option 1 adds a 16-bit mask of invisible edges.
			if (this.hasOption(1))
			{
				face3D.Flags = (InvisibleEdgeFlags)this._reader.ReadShort();
			}

			return template;
		}

		private CadTemplate readArc()
		{
			Arc arc = new Arc();
			CadEntityTemplate template = new CadEntityTemplate(arc);

			this.readCommonEntityData(template);

			// The centre takes its Z from the header elevation; option 1 adds a full 3D normal.
			arc.Center = this.readPlanePoint();
			arc.Radius = this._reader.ReadDouble();
			arc.StartAngle = this._reader.ReadDouble();
			arc.EndAngle = this._reader.ReadDouble();
			arc.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				arc.Normal = this._reader.Read3RawDouble();
			}

			return template;
		}

		/// <summary>
		/// An ATTRIB must follow an insert that opened a complex. Without one it is discarded with
		/// a warning, after its fields were read and its handle was consumed.
		/// </summary>
		private CadTemplate readAttribute()
		{
			AttributeEntity attribute = new AttributeEntity();
			CadAttributeTemplate template = new CadAttributeTemplate(attribute);

			this.readCommonEntityData(template);
			this.readCommonAttData(template, attribute);

			//Link the owner if present
			if (this._complexOwner is CadInsertTemplate insertTemplate)
			{
				template.OwnerHandle = insertTemplate.CadObject.Handle;
				insertTemplate.OwnedObjectsHandlers.Add(attribute.Handle);
			}
			else
			{
				this._builder.Notify($"Attribute at {this._entityStart} without insert", NotificationType.Warning);
				return null;
			}

			return template;
		}

		private CadTemplate readAttributeDefinition()
		{
			AttributeDefinition attribute = new AttributeDefinition();
			CadAttributeTemplate template = new CadAttributeTemplate(attribute);

			// A definition is not linked to a complex owner and goes through readEntity's general
			// ownership path.
			this.readCommonEntityData(template);
			this.readCommonAttData(template, attribute);

			return template;
		}

		/// <summary>
		/// Read common data for AttDef and Attrib entities
		/// </summary>
		/// <param name="template"></param>
		/// <param name="att"></param>
		private void readCommonAttData(CadAttributeTemplate template, AttributeBase att)
		{
			// Fields are read in this exact order. The prompt exists only for definitions and sits
			// between value and tag.
			att.InsertPoint = this.readPlanePoint();
			att.Height = this._reader.ReadDouble();

			att.Value = this._reader.ReadVariableText();

			if (att is AttributeDefinition definition)
			{
				definition.Prompt = this._reader.ReadVariableText();
			}

			att.Tag = this._reader.ReadVariableText();
			att.Flags = (AttributeFlags)this._reader.ReadByte();
			att.Thickness = this._entityThickness;

			if (this.hasOption(2))
			{
				att.Rotation = this._reader.ReadDouble();
			}

			if (this.hasOption(4))
			{
				att.WidthFactor = this._reader.ReadDouble();
			}

			if (this.hasOption(8))
			{
				att.ObliqueAngle = this._reader.ReadDouble();
			}

			// Without option 0x10 the style index is 0, so the text uses the first STYLE entry
			// when that entry exists.
			byte styleIndex = this.hasOption(0x10) ? this._reader.ReadByte() : (byte)0;
			template.StyleHandle = this.getEntryHandle("STYLE", styleIndex);

			if (this.hasOption(0x20))
			{
				att.Mirror = (TextMirrorFlag)this._reader.ReadByte();
			}

			if (this.hasOption(0x40))
			{
				att.HorizontalAlignment = (TextHorizontalAlignment)this._reader.ReadByte();
			}

			if (this.hasOption(0x80))
			{
				att.AlignmentPoint = this.readPlanePoint();
			}

			if (this.hasOption(0x100))
			{
				att.Normal = this._reader.Read3RawDouble();
			}

			if (this.hasOption(0x200))
			{
				att.VerticalAlignment = (TextVerticalAlignmentType)this._reader.ReadByte();
			}
		}

		/// <summary>
		/// The BLOCK record's base point and xref path are stored on the owning block record's own
		/// block entity. The new Block only serves as the record's begin-block marker, linked by
		/// handle.
		/// </summary>
		private CadTemplate readBlock(CadBlockRecordTemplate owner)
		{
			Block block = new Block(new BlockRecord());
			CadEntityTemplate template = new CadEntityTemplate(block);

			this.readCommonEntityData(template);

			owner.CadObject.BlockEntity.BasePoint = this.readPlanePoint();

			if (this.hasOption(2))
			{
				owner.CadObject.BlockEntity.XRefPath = this._reader.ReadVariableText();
			}

			if (this.hasOption(4))
			{
				// The option 4 text is read only to move the reader past it.
				this._reader.ReadVariableText();
			}

			template.OwnerHandle = owner.CadObject.Handle;
			owner.BeginBlockHandle = block.Handle;

			return template;
		}

		private CadTemplate readCircle()
		{
			Circle circle = new Circle();
			CadEntityTemplate template = new CadEntityTemplate(circle);

			this.readCommonEntityData(template);

			// Option 1 adds a full 3D normal; without it the circle keeps its default normal.
			circle.Center = this.readPlanePoint();
			circle.Radius = this._reader.ReadDouble();
			circle.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				circle.Normal = this._reader.Read3RawDouble();
			}

			return template;
		}

		/// <summary>
		/// All fields are read before any object exists, because the dimension subtype depends on
		/// the type byte. readCommonEntityData reads nothing from the stream, so calling it
		/// afterwards does not shift any field. The first short is the index of the dimension's
		/// block record.
		/// </summary>
		private CadTemplate readDimension()
		{
			short blockIndex = this._reader.ReadShort();
			XYZ definitionPoint = this._reader.Read3RawDouble();
			XYZ middleTextPoint = this.readPlanePoint();
			XYZ insertionPoint = this.hasOption(1) ? this.readPlanePoint() : XYZ.Zero;
			// Without option 2 the type is 0, which takes the linear branch of the switch below.
			var type = this.hasOption(2) ? (DimensionType)this._reader.ReadByte() : 0;
			string text = this.hasOption(4) ? this._reader.ReadVariableText() : string.Empty;
			XYZ point13 = this.hasOption(8) ? this._reader.Read3RawDouble() : XYZ.Zero;
			XYZ point14 = this.hasOption(16) ? this._reader.Read3RawDouble() : XYZ.Zero;
			XYZ point15 = this.hasOption(32) ? this._reader.Read3RawDouble() : XYZ.Zero;
			XYZ point10 = XYZ.Zero;

			if (this.hasOption(64))
			{
				// This point is two-dimensional with header elevation in R11 files and fully 3D in
				// older ones.
				if (this.R11Plus)
					point10 = this.readPlanePoint();
				else
					point10 = this._reader.Read3RawDouble();
			}

			double leaderLength = this.hasOption(128) ? this._reader.ReadDouble() : 0;
			double rotation = this.hasOption(256) ? this._reader.ReadDouble() : 0;
			double extLineRotation = this.hasOption(512) ? this._reader.ReadDouble() : 0;
			double textRotation = this.hasOption(1024) ? this._reader.ReadDouble() : 0;
			XYZ dimNormal = this.hasOption(16384) ? this._reader.Read3RawDouble() : XYZ.AxisZ;
			// -1 when absent, which getEntryHandle turns into no DIMSTYLE handle.
			short dimensionStyleIndex = this.hasOption(32768) ? this._reader.ReadShort() : (short)-1;

			Dimension dimension;
			// Only the low four bits choose the subtype; 0x21 masks to 1, an aligned dimension.
			// The full byte is still stored in Flags below.
			switch (type & (DimensionType)15)
			{
				case DimensionType.Aligned:
					dimension = new DimensionAligned()
					{
						FirstPoint = point13,
						SecondPoint = point14,
						ExtLineRotation = extLineRotation
					};
					break;
				case DimensionType.Angular:
					dimension = new DimensionAngular2Line()
					{
						FirstPoint = point13,
						SecondPoint = point14,
						AngleVertex = point15,
						DimensionArc = point10
					};
					break;
				case DimensionType.Diameter:
					dimension = new DimensionDiameter()
					{
						AngleVertex = point15,
						LeaderLength = leaderLength,
					};
					break;
				case DimensionType.Radius:
					dimension = new DimensionRadius()
					{
						AngleVertex = point15,
						LeaderLength = leaderLength
					};
					break;
				case DimensionType.Angular3Point:
					dimension = new DimensionAngular3Pt()
					{
						FirstPoint = point13,
						SecondPoint = point14,
						AngleVertex = point15
					};
					break;
				case DimensionType.Ordinate:
					dimension = new DimensionOrdinate()
					{
						FeatureLocation = point13,
						LeaderEndpoint = point14
					};
					break;
				default:
					dimension = new DimensionLinear()
					{
						FirstPoint = point13,
						SecondPoint = point14,
						Rotation = rotation,
						ExtLineRotation = extLineRotation
					};
					break;
			}

			CadDimensionTemplate template = new CadDimensionTemplate(dimension);

			this.readCommonEntityData(template);

			dimension.Flags = type;
			dimension.DefinitionPoint = definitionPoint;
			dimension.TextMiddlePoint = middleTextPoint;
			dimension.InsertionPoint = insertionPoint;
			dimension.Text = text;
			dimension.TextRotation = textRotation;
			dimension.Normal = dimNormal;

			template.BlockHandle = this.getBlockHandle(blockIndex);
			template.StyleHandle = this.getEntryHandle("DIMSTYLE", dimensionStyleIndex);

			return template;
		}

		/// <summary>
		/// ENDBLK only records its handle on the owning block record; readEntities uses it to
		/// finish the block chain.
		/// </summary>
		private CadTemplate readEndBlock(CadBlockRecordTemplate owner)
		{
            BlockEnd blockEnd = new BlockEnd(new BlockRecord());
			CadEntityTemplate template = new CadEntityTemplate(blockEnd);

            this.readCommonEntityData(template);

			template.OwnerHandle = owner.CadObject.Handle;
			owner.EndBlockHandle = blockEnd.Handle;

			return template;
		}

		private CadTemplate readInsert()
		{
			Insert insert = new Insert();
			CadInsertTemplate template = new CadInsertTemplate(insert);

			this.readCommonEntityData(template);

			// The block index is always present and comes before the insertion point; an unknown
			// index gives a null block handle.
			template.BlockHeaderHandle = this.getBlockHandle(this._reader.ReadShort());

			insert.InsertPoint = this.readPlanePoint();

			// Options 1 to 256 each add one field, in this order: X scale, Y scale, rotation, Z
			// scale, column and row counts, spacings and normal.
			if (this.hasOption(1))
			{
				insert.XScale = this._reader.ReadDouble();
			}

			if (this.hasOption(2))
			{
				insert.YScale = this._reader.ReadDouble();
			}

			if (this.hasOption(4))
			{
				insert.Rotation = this._reader.ReadDouble();
			}

			if (this.hasOption(8))
			{
				insert.ZScale = this._reader.ReadDouble();
			}

			if (this.hasOption(16))
			{
				insert.ColumnCount = (ushort)this._reader.ReadShort();
			}

			if (this.hasOption(32))
			{
				insert.RowCount = (ushort)this._reader.ReadShort();
			}

			if (this.hasOption(64))
			{
				insert.ColumnSpacing = this._reader.ReadDouble();
			}

			if (this.hasOption(128))
			{
				insert.RowSpacing = this._reader.ReadDouble();
			}

			if (this.hasOption(256))
			{
				insert.Normal = this._reader.Read3RawDouble();
			}

			return template;
		}

		private CadTemplate readLine(EntityType type)
		{
			Line line = new Line();
			CadEntityTemplate template = new CadEntityTemplate(line);

			this.readCommonEntityData(template);

			// Both ends use readPoint3D, so their Z follows the elevation flag rule.
			line.StartPoint = this.readPoint3D();
			line.EndPoint = this.readPoint3D();
			line.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				line.Normal = this._reader.Read3RawDouble();
			}

			return template;
		}

		private CadTemplate readPoint()
		{
			Entities.Point point = new Entities.Point();
			CadEntityTemplate template = new CadEntityTemplate(point);

			this.readCommonEntityData(template);

			point.Location = this.readPoint3D();
			point.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				point.Normal = this._reader.Read3RawDouble();
			}

			// Option 2 adds the rotation after the optional normal.
			if (this.hasOption(2))
            {
				point.Rotation = this._reader.ReadDouble();
            }

			return template;
		}

		/// <summary>
		/// The flags byte is read first, because it decides the polyline type: a polyface mesh wins
		/// over a polygon mesh, which wins over a 3D polyline, and anything else is a 2D polyline.
		/// Without option 1 the flags are 0 and the result is 2D.
		/// </summary>
		private CadTemplate readPolyline()
		{
			PolylineFlags flags = (PolylineFlags)(this.hasOption(1) ? this._reader.ReadByte() : 0);

			IPolyline polyline;
			if (flags.HasFlag(PolylineFlags.PolyfaceMesh))
			{
				polyline = new PolyfaceMesh();
			}
			else if (flags.HasFlag(PolylineFlags.PolygonMesh))
			{
				polyline = new PolygonMesh();
			}
			else if (flags.HasFlag(PolylineFlags.Polyline3D))
			{
				polyline = new Polyline3D();
			}
			else
			{
				polyline = new Polyline2D();
			}

			CadPolyLineTemplate template = new CadPolyLineTemplate(polyline);
			this.readCommonEntityData(template);

			// Each concrete type is passed to the same generic reader as its own Polyline<T>.
			switch (polyline)
			{
				case Polyline<Vertex2D> polyline2d:
					readPolylineData(polyline2d, flags);
					break;
				case Polyline<Vertex3D> polyline3d:
					readPolylineData(polyline3d, flags);
					break;
				case Polyline<PolygonMeshVertex> polygonMesh:
					readPolylineData(polygonMesh, flags);
					break;
				case Polyline<VertexFaceMesh> polyfaceMesh:
					readPolylineData(polyfaceMesh, flags);
					break;
			}

			return template;
		}

		/// <summary>
		/// Reads the optional widths, normal, mesh counts and smoothing type in file order. The
		/// four mesh shorts are always read when their bits are set, to keep the stream aligned,
		/// but they are kept only for polygon meshes.
		/// </summary>
		private void readPolylineData<T>(Polyline<T> polyline, PolylineFlags flags) where T : Entity, IVertex
		{
			polyline.Flags = flags;
			polyline.Elevation = this._entityElevation;
			polyline.Thickness = this._entityThickness;

			if (this.hasOption(2))
				polyline.StartWidth = this._reader.ReadDouble();

			if (this.hasOption(4))
				polyline.EndWidth = this._reader.ReadDouble();

			if (this.hasOption(8))
				polyline.Normal = this._reader.Read3RawDouble();

			//PolygonMesh fields
			short meshMVertexCount = this.hasOption(16) ? this._reader.ReadShort() : (short)0;
			short meshNVertexCount = this.hasOption(32) ? this._reader.ReadShort() : (short)0;
			short meshMDensity = this.hasOption(64) ? this._reader.ReadShort() : (short)0;
			short meshNDensity = this.hasOption(128) ? this._reader.ReadShort() : (short)0;

			if (this.hasOption(256))
				polyline.SmoothSurface = (SmoothSurfaceType)this._reader.ReadShort();

			if (polyline is PolygonMesh polygonMesh)
            {
				polygonMesh.MVertexCount = meshMVertexCount;
				polygonMesh.NVertexCount = meshNVertexCount;
				polygonMesh.MSmoothSurfaceDensity = meshMDensity;
				polygonMesh.NSmoothSurfaceDensity = meshNDensity;
            }
		}

		private CadTemplate readSeqend()
		{
			Seqend seqend = new Seqend();
			CadEntityTemplate template = new CadEntityTemplate(seqend);

			this.readCommonEntityData(template);

			// The 32-bit value after the common data is skipped.
			this._reader.ReadInt();

			// A SEQEND closes whichever polyline or insert is open. Without an open one it is
			// dropped, and readEntity then clears the complex owner anyway.
			switch (this._complexOwner)
			{
				case CadPolyLineTemplate polyline:
					template.OwnerHandle = polyline.CadObject.Handle;
					polyline.SeqendHandle = seqend.Handle;
					break;
				case CadInsertTemplate insert:
					template.OwnerHandle = insert.CadObject.Handle;
					insert.SeqendHandle = seqend.Handle;
					break;
				default:
					return null;
			}

			return template;
		}

		private CadTemplate readShape()
		{
			Shape shape = new Shape();
			CadShapeTemplate template = new CadShapeTemplate(shape);

			this.readCommonEntityData(template);

			shape.InsertionPoint = this.readPlanePoint();
			shape.Size = this._reader.ReadDouble();
			// The shape number is a single byte; the builder resolves it against the shape file
			// referenced below.
			template.ShapeIndex = this._reader.ReadByte();
			shape.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				shape.Rotation = this._reader.ReadDouble();
			}

			byte styleIndex = this.hasOption(2) ? this._reader.ReadByte() : (byte)0;
			// Without option 2 the shape file falls back to STYLE index 0.
			template.ShapeFileHandle = this.getEntryHandle("STYLE", styleIndex);

			if (this.hasOption(4))
			{
				shape.RelativeXScale = this._reader.ReadDouble();
			}

			if (this.hasOption(8))
			{
				shape.ObliqueAngle = this._reader.ReadDouble();
			}

			return template;
		}

		private CadTemplate readSolid()
		{
			Solid solid = new Solid();
			CadEntityTemplate template = new CadEntityTemplate(solid);

			this.readCommonEntityData(template);

			// Used for both SOLID and TRACE records; all four corners share the header elevation.
			solid.FirstCorner = this.readPlanePoint();
			solid.SecondCorner = this.readPlanePoint();
			solid.ThirdCorner = this.readPlanePoint();
			solid.FourthCorner = this.readPlanePoint();
			solid.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				solid.Normal = this._reader.Read3RawDouble();
			}

			return template;
		}

		private CadTemplate readText()
		{
			TextEntity text = new TextEntity();
			CadTextEntityTemplate template = new CadTextEntityTemplate(text);

			this.readCommonEntityData(template);

			text.InsertPoint = this.readPlanePoint();
			text.Height = this._reader.ReadDouble();

			text.Value = this._reader.ReadVariableText();

			text.Thickness = this._entityThickness;

			if (this.hasOption(1))
			{
				text.Rotation = this._reader.ReadDouble();
			}

			if (this.hasOption(2))
			{
				text.WidthFactor = this._reader.ReadDouble();
			}

			if (this.hasOption(4))
			{
				text.ObliqueAngle = this._reader.ReadDouble();
			}

			// Without option 8 the style index is 0, the first STYLE entry.
			byte styleIndex = this.hasOption(8) ? this._reader.ReadByte() : (byte)0;
			template.StyleHandle = this.getEntryHandle("STYLE", styleIndex);

			if (this.hasOption(16))
			{
				text.Mirror = (TextMirrorFlag)this._reader.ReadByte();
			}

			if (this.hasOption(32))
			{
				text.HorizontalAlignment = (TextHorizontalAlignment)this._reader.ReadByte();
			}

			if (this.hasOption(0x40))
			{
				text.AlignmentPoint = this.readPlanePoint();
			}

			if (this.hasOption(0x80))
			{
				text.Normal = this._reader.Read3RawDouble();
			}

			if (this.hasOption(0x100))
			{
				text.VerticalAlignment = (TextVerticalAlignmentType)this._reader.ReadByte();
			}

			return template;
		}

		/// <summary>
		/// A vertex needs an open polyline. The check runs before any body bytes are read or any
		/// handle is taken, so an orphan vertex consumes no handle.
		/// </summary>
		private CadTemplate readVertex()
		{
			CadPolyLineTemplate polyline = this._complexOwner as CadPolyLineTemplate;

			if (polyline == null)
			{
				this._builder.Notify($"Vertex at {this._entityStart} without polyline", NotificationType.Warning);
				return null;
			}

			// Option 0x4000 means no location is stored; the vertex then sits at the origin.
			XYZ point = this.hasOption(0x4000) ? XYZ.Zero : this.readPlanePoint();
			double startWidth = this.hasOption(1) ? this._reader.ReadDouble() : 0.0;
			double endWidth = this.hasOption(2) ? this._reader.ReadDouble() : 0.0;
			double bulge = this.hasOption(4) ? this._reader.ReadDouble() : 0.0;

			VertexFlags flags = (VertexFlags)(this.hasOption(8) ? this._reader.ReadByte() : 0);

			double tangentDir = this.hasOption(0x10) ? this._reader.ReadDouble() : 0.0;

			short[] indexes = new short[4];
			for (int i = 0; i < indexes.Length; ++i)
			{
				// Index i is present when bit 0x20 shifted by i is set: bits 0x20, 0x40, 0x80 and
				// 0x100 give the four face indexes.
				if (this.hasOption(0x20 << i))
				{
					indexes[i] = this._reader.ReadShort();
				}
			}

			Entity vertex;
			switch (polyline.CadObject)
			{
				case PolyfaceMesh _:
					// In a polyface mesh the record is a face record when no location is stored,
					// or when it is flagged as a polyface vertex without the 3D-mesh flag;
					// otherwise it is a mesh vertex.
					if (this.hasOption(0x4000) || (flags.HasFlag(VertexFlags.PolyFaceMeshVertex) && !flags.HasFlag(VertexFlags.PolygonMesh3D)))
					{
						vertex = new VertexFaceRecord()
						{
							Index1 = indexes[0],
							Index2 = indexes[1],
							Index3 = indexes[2],
							Index4 = indexes[3]
						};
					}
					else
					{
						vertex = new VertexFaceMesh();
					}
					break;
				case PolygonMesh _:
					vertex = new PolygonMeshVertex();
					break;
				case Polyline3D _:
					vertex = new Vertex3D();
					break;
				default:
					vertex = new Vertex2D();
					break;
			}

			if (vertex is Vertex vertexEntity)
			{
				vertexEntity.Location = point;
				vertexEntity.StartWidth = startWidth;
				vertexEntity.EndWidth = endWidth;
				vertexEntity.Bulge = bulge;
				vertexEntity.Flags = flags;
				vertexEntity.CurveTangent = tangentDir;
			}

			CadEntityTemplate template = new CadEntityTemplate(vertex);
			// Called only after the vertex type is known, because the template wraps the concrete
			// object.
			this.readCommonEntityData(template);

			template.OwnerHandle = polyline.CadObject.Handle;
			polyline.OwnedObjectsHandlers.Add(vertex.Handle);

			return template;
		}

		private CadTemplate readViewport()
		{
			Viewport viewport = new Viewport();
			CadViewportTemplate template = new CadViewportTemplate(viewport);

			this.readCommonEntityData(template);

            viewport.Center = this._reader.Read3RawDouble();
			viewport.Width = this._reader.ReadDouble();
			viewport.Height = this._reader.ReadDouble();

			// The viewport id is stored on the template for the builder to resolve.
			template.ViewportId = this._reader.ReadShort();

			return template;
		}

		/// <summary>
		/// Returns null when the index is not in _blockRecords, for example when that record was
		/// rejected or never read.
		/// </summary>
		private ulong? getBlockHandle(int index)
		{
			if (this._blockRecords.TryGetValue(index, out CadBlockRecordTemplate template))
			{
				return template.CadObject.Handle;
			}

			return null;
		}

		private void readTables()
		{
			//Process tables in an order that is useful for default values
			this._builder.LineTypesTable = (LineTypesTable)this.readTable(new LineTypesTable(), "LTYPE", readLineType).CadObject;
			// Reading LTYPE before LAYER means that a layer pointing at a dropped duplicate
			// linetype is already redirected by _repeatedEntries.
			this._builder.Layers = (LayersTable)this.readTable(new LayersTable(), "LAYER", readLayer).CadObject;

			this._builder.TextStyles = (TextStylesTable)this.readTable(new TextStylesTable(), "STYLE", readTextStyle).CadObject;
			this._builder.Views = (ViewsTable)this.readTable(new ViewsTable(), "VIEW", readView).CadObject;
			this._builder.UCSs = (UCSTable)this.readTable(new UCSTable(), "UCS", readUcs).CadObject;
			this._builder.VPorts = (VPortsTable)this.readTable(new VPortsTable(), "VPORT", readVPort).CadObject;
			this._builder.AppIds = (AppIdsTable)this.readTable(new AppIdsTable(), "APPID", readAppId).CadObject;
			this._builder.DimensionStyles = (DimensionStylesTable)this.readTable(new DimensionStylesTable(), "DIMSTYLE", readDimensionStyle).CadObject;

			// Block records come after the other tables, and before readBlocks, which needs the
			// resulting index.
			this.readBlockRecords();

			// Header variables that point at a dropped duplicate entry are redirected to the entry
			// that was kept.
			string[] tableNames = new[] { "CLAYER", "CELTYPE", "TEXTSTYLE", "UCSNAME_MSPACE", "UCSNAME_PSPACE" };
			foreach (var table_name in tableNames)
			{
				ulong? handle = this._builder.HeaderHandles.GetHandle(table_name);

				if (handle.HasValue && this._repeatedEntries.TryGetValue(handle.Value, out ulong value))
				{
					this._builder.HeaderHandles.SetHandle(table_name, value);
				}
			}
		}

		private CadTableTemplate<T> readTable<T>(Table<T> table, string name, Func<int, CadTemplate> readEntry) where T : TableEntry
		{
			CadTableTemplate<T> template = new CadTableTemplate<T>(table);

			this.readTable<T>(template, name, readEntry);

			return template;
		}

		/// <summary>
		/// The table template gets its handle and is registered even when the table is empty or
		/// absent. Entries sit at a fixed stride, so entry 3 of a table at 0x400 with 64-byte items
		/// starts at 0x4C0. Entries that fail, or whose reader returns null, are left out of the
		/// table.
		/// </summary>
		private void readTable<T>(CadTableTemplate<T> template, string name, Func<int, CadTemplate> readEntry) where T : TableEntry
		{
			template.CadObject.Handle = this._fileHeader.GetTableHandle(name);

			this._builder.AddTemplate(template);

			if (!this._fileHeader.Tables.TryGetValue(name, out DwgFileHeaderAC09.TableDescriptor table) || table.IsEmpty)
				return;

			Dictionary<string, ulong> usedEntries = new Dictionary<string, ulong>(StringComparer.OrdinalIgnoreCase);

			for (int i = 0; i < table.Count; i++)
			{
				long offset = table.Seeker + i * table.ItemSize;
				CadTemplate entryTemplate = null;
				T entry;
				try
				{
					this._reader.Position = offset;
					entryTemplate = readEntry(i);
				}
				catch (Exception ex)
				{
					if (!this._builder.Configuration.Failsafe)
					{
						throw;
					}
					this._builder.Notify($"Could not read the entry {i} of the table {name}", NotificationType.Error, ex);
				}

				if (entryTemplate != null)
				{
					// The CRC check runs only for kept entries, after the entry was read; the next
					// iteration puts the reader back in place.
					this.checkCrc(offset, table.ItemSize - 2, $"the entry {i} of the table {name}");

					entryTemplate.CadObject.Handle = this._fileHeader.GetEntryHandle(name, i);

					entry = (T)entryTemplate.CadObject;

					// Names are compared without regard to case. Block records and unnamed entries
					// skip the duplicate check.
					if (entry is BlockRecord || String.IsNullOrEmpty(entry.Name))
					{
						//Nothing to see here
					}
					else if (usedEntries.TryGetValue(entry.Name, out ulong value))
					{
						this._builder.Notify("Repeated entry " + entry.Name + " in the table " + name, NotificationType.Warning);
						// The later entry is dropped and its handle is mapped to the first entry
						// with that name.
						this._repeatedEntries.Add(entry.Handle, value);
						continue;
					}
					else
					{
						usedEntries.Add(entry.Name, entry.Handle);
					}

					entryTemplate.OwnerHandle = template.CadObject.Handle;
					template.EntryHandles.Add(entryTemplate.CadObject.Handle);

					this._builder.AddTemplate(entryTemplate);
				}
			}
		}

		private bool readEntryCommonData(TableEntry entry)
		{
			return this.readEntryCommonData(entry, out _);
		}

		/// <summary>
		/// Reads the flags byte, a 32-byte name and, in R11 files, a 2-byte value that is skipped.
		/// Only the low 7 bits become the entry flags. The result is false when bit 0x80 is set or
		/// the name is blank, but the name and flags are still stored, so callers can inspect them.
		/// </summary>
		private bool readEntryCommonData(TableEntry entry, out byte flags)
		{
			flags = this._reader.ReadByte();

			string name = this._reader.ReadFixedText(32);

			//!AC1009+ handling:
			//Every object in the database is flagged as "referenced" .. whether or not references to it exist.

			//!AC1009 handling:
			//The Table-Serial-Number is a monotonically increasing (2-byte) integer set by AutoCAD whenever a table-entry (like a layer) 
			//in the database is modified
			if (this.R11Plus)
			{
				this._reader.ReadShort();
			}

			entry.Flags = (StandardFlags)(flags & 0x7F);

			if (!string.IsNullOrWhiteSpace(name))
			{
				entry.Name = name;
			}

			//Check if the entry is needed
			return (flags & 0x80) == 0 && !string.IsNullOrWhiteSpace(name);
		}

		private CadTemplate readLineType(int index)
		{
			LineType lineType = new LineType();
			CadLineTypeTemplate template = new CadLineTypeTemplate(lineType);

			if (!this.readEntryCommonData(lineType))
				return null;

			// The description field is 48 bytes long.
			lineType.Description = this._reader.ReadFixedText(48);

			byte alignment = this._reader.ReadByte();
			if (alignment != 0)
			{
				lineType.Alignment = (char)alignment;
			}

			byte numberOfElements = this._reader.ReadByte();
			template.TotalLen = this._reader.ReadDouble();

			// All 12 dash slots are always read, keeping the record layout fixed; only the first
			// numberOfElements become segments, so a count of 2 keeps slots 0 and 1.
			for (int i = 0; i < 12; i++)
			{
				double segment = this._reader.ReadDouble();

				if (i >= numberOfElements)
					continue;

				CadLineTypeTemplate.SegmentTemplate segmentTemplate = new CadLineTypeTemplate.SegmentTemplate();
				segmentTemplate.Segment.Length = segment;
				template.SegmentTemplates.Add(segmentTemplate);
			}

			return template;
		}

		private CadTemplate readLayer(int index)
		{
			Layer layer = new Layer();
			CadLayerTemplate template = new CadLayerTemplate(layer);

			if (!this.readEntryCommonData(layer))
				return null;

			short color = this._reader.ReadShort();
			// The sign of the color carries the on/off state: -7 gives a layer that is off with
			// color 7.
			layer.IsOn = color >= 0;
			layer.Color = new Color(Math.Abs(color));

			short linetypeIndex = this._reader.ReadShort();
			template.LineTypeHandle = this.getEntryHandle("LTYPE", linetypeIndex);

			//Linetype by block
			if (!template.LineTypeHandle.HasValue)
				template.LineTypeName = "Continuous";

			return template;
		}

		private CadTemplate readTextStyle(int index)
		{
			TextStyle textStyle = new TextStyle();
			CadTableEntryTemplate<TextStyle> template = new CadTableEntryTemplate<TextStyle>(textStyle);

			if (!this.readEntryCommonData(textStyle, out byte flags))
			{
				// A text style that would be rejected is still kept when bit 0x80 is clear and the
				// shape flag is set, as with shape-file entries that have a blank name.
				if ((flags & 0x80) != 0 || !textStyle.Flags.HasFlag(StyleFlags.IsShape))
					return null;
			}

			textStyle.Height = this._reader.ReadDouble();
			textStyle.Width = this._reader.ReadDouble();
			textStyle.ObliqueAngle = this._reader.ReadDouble();
			textStyle.MirrorFlag = (TextMirrorFlag)this._reader.ReadByte();
			textStyle.LastHeight = this._reader.ReadDouble();
			textStyle.Filename = this._reader.ReadFixedText(64);
			textStyle.BigFontFilename = this._reader.ReadFixedText(64);

			return template;
		}

		private CadTemplate readView(int index)
		{
			View view = new View();
			CadViewTemplate template = new CadViewTemplate(view);

			if (!this.readEntryCommonData(view))
				return null;

			view.Height = this._reader.ReadDouble();
			view.Center = this._reader.Read2RawDouble();
			view.Width = this._reader.ReadDouble();
			view.Direction = this._reader.Read3RawDouble();

			if (this.R11Plus)
			{
				// The short after the direction is skipped.
				this._reader.ReadShort();
				view.Target = this._reader.Read3RawDouble();
				view.ViewMode = (ViewModeType)this._reader.ReadShort();
				view.LensLength = this._reader.ReadDouble();
				view.FrontClipping = this._reader.ReadDouble();
				view.BackClipping = this._reader.ReadDouble();
				view.Angle = this._reader.ReadDouble();
			}

			return template;
		}

		private CadTemplate readUcs(int index)
		{
			UCS ucs = new UCS();
			CadUcsTemplate template = new CadUcsTemplate(ucs);

			if (!this.readEntryCommonData(ucs))
				return null;

			ucs.Origin = this._reader.Read3RawDouble();
			ucs.XAxis = this._reader.Read3RawDouble();
			ucs.YAxis = this._reader.Read3RawDouble();

			return template;
		}

		private CadTemplate readVPort(int index)
		{
			VPort vport = new VPort();
			CadVPortTemplate template = new CadVPortTemplate(vport);

			if (!this.readEntryCommonData(vport))
				return null;

			vport.BottomLeft = this._reader.Read2RawDouble();
			vport.TopRight = this._reader.Read2RawDouble();
			vport.Target = this._reader.Read3RawDouble();
			vport.Direction = this._reader.Read3RawDouble();
			vport.TwistAngle = this._reader.ReadDouble();
			vport.ViewHeight = this._reader.ReadDouble();
			vport.Center = this._reader.Read2RawDouble();
			vport.AspectRatio = this._reader.ReadDouble();
			vport.LensLength = this._reader.ReadDouble();
			vport.FrontClippingPlane = this._reader.ReadDouble();
			vport.BackClippingPlane = this._reader.ReadDouble();
			vport.ViewMode = (ViewModeType)this._reader.ReadShort();
			vport.CircleZoomPercent = this._reader.ReadShort();
			// Two shorts between the circle zoom and the snap switch are skipped.
			this._reader.ReadShort();
			this._reader.ReadShort();
			vport.SnapOn = this._reader.ReadShort() != 0;
			vport.ShowGrid = this._reader.ReadShort() != 0;
			vport.IsometricSnap = this._reader.ReadShort() != 0;
			vport.SnapIsoPair = this._reader.ReadShort();
			vport.SnapRotation = this._reader.ReadDouble();
			vport.SnapBasePoint = this._reader.Read2RawDouble();
			vport.SnapSpacing = this._reader.Read2RawDouble();
			vport.GridSpacing = this._reader.Read2RawDouble();

			return template;
		}

		private CadTemplate readAppId(int index)
		{
			AppId appId = new AppId();
			CadTableEntryTemplate<AppId> template = new CadTableEntryTemplate<AppId>(appId);

			if (!this.readEntryCommonData(appId))
				return null;

			return template;
		}

		private CadTemplate readDimensionStyle(int index)
		{
			DimensionStyle dimStyle = new DimensionStyle();
			CadDimensionStyleTemplate template = new CadDimensionStyleTemplate(dimStyle);

			if (!this.readEntryCommonData(dimStyle))
				return null;

			double dimscale = this._reader.ReadDouble();
			// A negative scale factor is ignored, and the style keeps its default.
			if (dimscale >= 0.0)
			{
				dimStyle.ScaleFactor = dimscale;
			}

			// The order of fields below must match the fixed record layout exactly; each read
			// advances the reader by its size.
			dimStyle.ArrowSize = this._reader.ReadDouble();
			dimStyle.ExtensionLineOffset = this._reader.ReadDouble();
			dimStyle.DimensionLineIncrement = this._reader.ReadDouble();
			dimStyle.ExtensionLineExtension = this._reader.ReadDouble();
			dimStyle.Rounding = this._reader.ReadDouble();
			dimStyle.DimensionLineExtension = this._reader.ReadDouble();
			dimStyle.PlusTolerance = this._reader.ReadDouble();
			dimStyle.MinusTolerance = this._reader.ReadDouble();
			dimStyle.TextHeight = this._reader.ReadDouble();
			dimStyle.CenterMarkSize = this._reader.ReadDouble();
			dimStyle.TickSize = this._reader.ReadDouble();
			dimStyle.AlternateUnitScaleFactor = this._reader.ReadDouble();
			dimStyle.LinearScaleFactor = this._reader.ReadDouble();
			dimStyle.TextVerticalPosition = this._reader.ReadDouble();
			dimStyle.GenerateTolerances = this._reader.ReadByte() != 0;
			dimStyle.LimitsGeneration = this._reader.ReadByte() != 0;
			dimStyle.TextInsideHorizontal = this._reader.ReadByte() != 0;
			dimStyle.TextOutsideHorizontal = this._reader.ReadByte() != 0;
			dimStyle.SuppressFirstExtensionLine = this._reader.ReadByte() != 0;
			dimStyle.SuppressSecondExtensionLine = this._reader.ReadByte() != 0;
			dimStyle.TextVerticalAlignment = (DimensionTextVerticalAlignment)this._reader.ReadByte();
			dimStyle.ZeroHandling = (ZeroHandling)this._reader.ReadByte();
			dimStyle.AlternateUnitDimensioning = this._reader.ReadByte() != 0;
			dimStyle.AlternateUnitDecimalPlaces = this._reader.ReadByte();
			dimStyle.TextOutsideExtensions = this._reader.ReadByte() != 0;
			dimStyle.SeparateArrowBlocks = this._reader.ReadByte() != 0;
			dimStyle.TextInsideExtensions = this._reader.ReadByte() != 0;
			dimStyle.SuppressOutsideExtensions = this._reader.ReadByte() != 0;
			dimStyle.PostFix = this._reader.ReadFixedText(16);
			dimStyle.AlternateDimensioningSuffix = this._reader.ReadFixedText(16);
			// The third 16-byte text is skipped.
			this._reader.ReadFixedText(16);

			// An empty name becomes null, meaning no arrow block was named.
			template.DIMBLK1_Name = this.nullIfEmpty(this._reader.ReadFixedText(16));

			template.DIMBLK2_Name = this.nullIfEmpty(this._reader.ReadFixedText(66));

			dimStyle.DimensionLineColor = new Color(this._reader.ReadShort());
			dimStyle.ExtensionLineColor = new Color(this._reader.ReadShort());
			dimStyle.TextColor = new Color(this._reader.ReadShort());

			this._reader.ReadByte();

			dimStyle.ToleranceScaleFactor = this._reader.ReadDouble();
			dimStyle.DimensionLineGap = this._reader.ReadDouble();

			return template;
		}

		private void readBlockRecords()
		{
			CadBlockCtrlObjectTemplate blockControl = new CadBlockCtrlObjectTemplate(new BlockRecordsTable());
			this._builder.BlockRecords = (BlockRecordsTable)blockControl.CadObject;

			// The space records are created with header handles before the table is read, so table
			// entries carrying the space names can be mapped onto them.
			this._modelSpaceTemplate = this.createSpaceRecord(BlockRecord.ModelSpaceName, this._fileHeader.ModelSpaceHandle, blockControl);
			this._paperSpaceTemplate = this.createSpaceRecord(BlockRecord.PaperSpaceName, this._fileHeader.PaperSpaceHandle, blockControl);

			blockControl.ModelSpaceHandle = this._modelSpaceTemplate.CadObject.Handle;
			blockControl.PaperSpaceHandle = this._paperSpaceTemplate.CadObject.Handle;

			this.readTable(blockControl, "BLOCK_RECORD", readBlockRecord);
		}

		/// <summary>
		/// Registers the record both in the builder's block-record list and as a general template,
		/// owned by the block control object.
		/// </summary>
		private CadBlockRecordTemplate createSpaceRecord(string name, ulong handle, CadBlockCtrlObjectTemplate table)
		{
			CadBlockRecordTemplate template = new CadBlockRecordTemplate(new BlockRecord(name));
			template.CadObject.Handle = handle;
			template.OwnerHandle = table.CadObject.Handle;
			this._builder.BlockRecordTemplates.Add(template);
			this._builder.AddTemplate(template);

			return template;
		}

		private CadTemplate readBlockRecord(int index)
		{
			BlockRecord blockRecord = new BlockRecord();
			CadBlockRecordTemplate template = new CadBlockRecordTemplate(blockRecord);

			if (!this.readEntryCommonData(blockRecord, out byte flags))
				return null;
			// The same low 7 bits are reused as block type flags.
			blockRecord.Flags = (BlockTypeFlags)(flags & 0x7F);

			// The address is stored before the name check, so the block chains of the space
			// records are read as well.
			this._blockAddresses.Add(index, (uint)this._reader.ReadInt());

			if (blockRecord.Name.Equals(BlockRecord.PaperSpaceName, StringComparison.OrdinalIgnoreCase))
			{
				this._blockRecords.Add(index, this._paperSpaceTemplate);
				// Returning null keeps readTable from adding a second space record and skips its
				// CRC and duplicate checks.
				return null;
			}
			else if (blockRecord.Name.Equals(BlockRecord.ModelSpaceName, StringComparison.OrdinalIgnoreCase))
			{
				this._blockRecords.Add(index, this._modelSpaceTemplate);
				return null;
			}

			// Anonymous blocks may be stored without their number, as *D; the table index keeps
			// their names apart, so *D at index 3 becomes *D3.
			if ((flags & 1) != 0 && blockRecord.Name.Length == 2 && blockRecord.Name[0] == '*')
			{
				blockRecord.Name += index;
			}

			this._blockRecords.Add(index, template);
			this._builder.BlockRecordTemplates.Add(template);

			return template;
		}

		/// <summary>
		/// Returns null for a negative index, a missing table or an index past the table's count.
		/// Otherwise it returns the handle the header assigns to that slot, redirected when the
		/// slot held a dropped duplicate: a LAYER at index 5 repeating the name at index 1 yields
		/// the handle of index 1.
		/// </summary>
		private ulong? getEntryHandle(string table, int index)
		{
			if (index < 0
				|| !this._fileHeader.Tables.TryGetValue(table, out DwgFileHeaderAC09.TableDescriptor descriptor)
				|| index >= descriptor.Count)
				return null;

			ulong handle = this._fileHeader.GetEntryHandle(table, index);
			if (this._repeatedEntries.TryGetValue(handle, out ulong value))
			{
				return value;
			}

			return handle;
		}

		/// <summary>
		/// Turns both null and empty strings into null.
		/// </summary>
		private string nullIfEmpty(string value)
		{
			return String.IsNullOrEmpty(value) ? null : value;
		}

		/// <summary>
		/// Xdata of one entity, keyed by APPID handle, with the records of each application in file
		/// order.
		/// </summary>
		private class ExtendedDataDictionaryTemplate : Dictionary<ulong, List<ExtendedDataRecord>>
		{
		}
	}
}
