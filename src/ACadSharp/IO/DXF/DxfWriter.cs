/*
 * Writes a document to a DXF file. Write fixes the version from the header, then gives handles to
 * all objects before any output, so the $HANDSEED written first already counts them. It then
 * writes HEADER, TABLES, BLOCKS and ENTITIES, then OBJECTS from AC1012 on, and finally EOF. Each
 * group passes through write or writeHandle to a text or binary stream writer chosen from the
 * constructor's flag. The version flag _r13 decides owners, subclass markers and which tables and
 * blocks appear. It is shared with the entity writers in the other part of this class.
 */
using ACadSharp.Attributes;
using ACadSharp.Entities;
using ACadSharp.Header;
using ACadSharp.IO.DWG;
using ACadSharp.IO.DXF;
using ACadSharp.Tables;
using CSMath;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ACadSharp.IO
{
	/// <summary>
	/// Writes a <see cref="CadDocument"/> as text or binary DXF, in the version its header holds.
	/// From AC1012 on the file carries BLOCK_RECORD, OBJECTS, owners and subclass markers; before
	/// it, the file is R12-style.
	/// </summary>
	public partial class DxfWriter : IDisposable
	{
		public DxfWriterConfiguration Configuration { get; set; } = new DxfWriterConfiguration();

		/// <summary>
		/// Raised for each entity whose own groups are not written.
		/// </summary>
		public event NotificationEventHandler OnNotification;

		/// <summary>
		/// The root dictionary of the OBJECTS section, which the model does not hold.
		/// </summary>
		private class RootDictionary : CadObject
		{
			/// <summary>
			/// Only the object name is used. It gets a handle in assignHandles and is written by
			/// writeObjects.
			/// </summary>
			public override string ObjectName => "DICTIONARY";
		}

		private readonly Stream _stream;
		private readonly CadDocument _document;
		private readonly bool _binary;
		/// <summary>
		/// Set in Write and used by every write call. It stays null until Write runs.
		/// </summary>
		private IDxfStreamWriter _writer;
		private ACadVersion _version;
		private RootDictionary _root;

		/// <summary>
		/// AC1012 and later: owners, subclass markers, BLOCK_RECORD and OBJECTS.
		/// </summary>
		private bool _r13;

		public DxfWriter(string filename, CadDocument document, bool binary)
		{
			// The file is opened here, when the writer is constructed, not when Write is called.
			this._stream = File.Create(filename);
			this._document = document;
			this._binary = binary;
		}

		public void Write()
		{
			this._version = this._document.Header.Version;
			this._r13 = this._version >= ACadVersion.AC1012;
			// Handles must be given before the header, which writes $HANDSEED, and before any
			// group that refers to a handle.
			this.assignHandles();

			// The binary writer gets the version because its code width depends on it. The text
			// writer takes no version.
			this._writer = this._binary ? new DxfBinaryWriter(this._stream, this._version) : new DxfAsciiWriter(this._stream);
			this.writeHeader();
			this.writeTables();
			this.writeBlocks();
			this.writeEntities();
			// The OBJECTS section exists only from AC1012 on.
			if (this._r13)
			{
				this.writeObjects();
			}
			this.write(0, "EOF");
		}

		public void Dispose()
		{
			// The stream writer exists only after Write has run, hence the null check.
			this._writer?.Dispose();
			this._stream.Dispose();
		}

		private void notify(string message, NotificationType type)
		{
			this.OnNotification?.Invoke(this, new NotificationEventArgs(message, type));
		}

		/// <summary>
		/// Gives every object that is written a handle of the document, so $HANDSEED is final
		/// before the header is written.
		/// </summary>
		private void assignHandles()
		{
			// Passes true so block records are registered in every version, even though their
			// table is written only from AC1012 on.
			foreach (CadObject table in this.tables(true))
			{
				this.register(table);
				foreach (TableEntry entry in (IEnumerable<TableEntry>)table)
				{
					this.register(entry);
				}
			}

			// Registers BLOCK, ENDBLK and every entity of each block, model and paper space
			// included. registerEntity also registers vertices, attributes and SEQENDs.
			foreach (BlockRecord record in this._document.BlockRecords)
			{
				this.register(record.BlockEntity);
				this.register(record.BlockEnd);
				foreach (Entity entity in record.Entities)
				{
					this.registerEntity(entity);
				}
			}

			if (this._r13)
			{
				// The root dictionary is made once and reused if Write runs again.
				this._root ??= new RootDictionary();
				this.register(this._root);
			}
		}

		private void register(CadObject cadObject)
		{
			// A null object is skipped. An object with handle 0, or one that belongs to another
			// document, is handed to AddCadObject. Objects already in this document keep their
			// handles.
			if (cadObject != null && (cadObject.Handle == 0 || cadObject.Document != this._document))
			{
				this._document.AddCadObject(cadObject);
			}
		}

		private List<CadObject> tables(bool all)
		{
			CadDocument doc = this._document;
			var list = new List<CadObject> { doc.VPorts, doc.LineTypes, doc.Layers, doc.TextStyles, doc.Views, doc.UCSs, doc.AppIds, doc.DimensionStyles };
			// The BLOCK_RECORD table comes last and is left out before AC1012, unless all is true.
			if (all || this._r13)
			{
				list.Add(doc.BlockRecords);
			}
			return list;
		}

		private void writeHeader()
		{
			this.beginSection("HEADER");
			// The version is written by its enum name.
			this.writeVariable("$ACADVER", 1, this._version.ToString());
			if (!this._r13)
			{
				// Files before AC1012 get $HANDLING set to 1 so their 5 groups are read.
				this.writeVariable("$HANDLING", 70, (short)1);
			}
			// The seed is written as uppercase hex, after assignHandles has run.
			this.writeVariable("$HANDSEED", 5, this._document.HandleSeed.ToString("X"));

			if (this.Configuration.WriteAllHeaderVariables)
			{
				CadHeader header = this._document.Header;
				// Each public header property with a system variable attribute is written under
				// that variable's name. writeHeaderValue splits the value over the attribute's
				// codes.
				foreach (PropertyInfo property in typeof(CadHeader).GetProperties())
				{
					CadSystemVariableAttribute att = property.GetCustomAttribute<CadSystemVariableAttribute>();
					if (att != null)
					{
						this.write(9, att.Name);
						this.writeHeaderValue(att.ReferenceCodes, property.GetValue(header));
					}
				}
			}

			// Custom summary properties are written only from AC1018 on, each as a tag and value
			// pair.
			if (this._version >= ACadVersion.AC1018)
			{
				foreach (KeyValuePair<string, string> property in this._document.SummaryInfo.Properties)
				{
					this.writeVariable("$CUSTOMPROPERTYTAG", 1, property.Key);
					this.writeVariable("$CUSTOMPROPERTY", 1, property.Value);
				}
			}
			this.write(0, "ENDSEC");
		}

		private void writeVariable(string name, int code, object value)
		{
			this.write(9, name);
			this.write(code, value);
		}

		private void writeHeaderValue(int[] codes, object value)
		{
			switch (value)
			{
				case XYZ xyz:
					this.write(codes[0], xyz.X);
					this.write(codes[1], xyz.Y);
					this.write(codes[2], xyz.Z);
					break;
				case XY xy:
					this.write(codes[0], xy.X);
					this.write(codes[1], xy.Y);
					break;
				case Color color:
					this.write(codes[0], color.Index);
					break;
				case DateTime date:
					// Whole days since 0001-01-01 plus the Julian day of that date, plus the
					// fraction of the day. For example, 2023-02-24 12:00 gives 738574 + 1721426 +
					// 0.5 = 2460000.5, which matches the reader's example.
					this.write(codes[0], date.Ticks / TimeSpan.TicksPerDay + DwgStreamReaderAC09.JulianDayOfDateTimeMin + date.TimeOfDay.TotalMilliseconds / 86400000);
					break;
				case TimeSpan span:
					// A duration goes out as days, so 36 hours is written as 1.5.
					this.write(codes[0], span.TotalDays);
					break;
				default:
					this.write(codes[0], value);
					break;
			}
		}

		private void writeTables()
		{
			this.beginSection("TABLES");
			foreach (CadObject table in this.tables(false))
			{
				// The entries are listed once so the count in 70 matches the entries that follow.
				List<TableEntry> entries = ((IEnumerable<TableEntry>)table).ToList();
				this.write(0, "TABLE");
				this.write(2, table.ObjectName);
				this.writeHandle(5, table.Handle);
				if (this._r13)
				{
					// A table has no owner, so 0 is written.
					this.writeHandle(330, 0);
					this.write(100, DxfSubclassMarker.SymbolTable);
				}
				this.write(70, (short)entries.Count);

				foreach (TableEntry entry in entries)
				{
					this.writeEntry(table, entry);
				}
				this.write(0, "ENDTAB");
			}
			this.write(0, "ENDSEC");
		}

		private void writeEntry(CadObject table, TableEntry entry)
		{
			this.write(0, entry.ObjectName);
			// Dimension style records carry their handle under 105. Every other record uses 5.
			this.writeHandle(entry is DimensionStyle ? 105 : 5, entry.Handle);
			if (this._r13)
			{
				this.writeHandle(330, table.Handle);
				this.write(100, DxfSubclassMarker.SymbolTableRecord);
				this.write(100, entry.SubclassMarker);
			}
			this.write(2, entry.Name ?? string.Empty);
			// Block records have no 70 flags group.
			if (entry is not BlockRecord)
			{
				this.write(70, (short)entry.Flags);
			}

			switch (entry)
			{
				case VPort vport:
					this.writeXY(10, vport.BottomLeft);
					this.writeXY(11, vport.TopRight);
					this.writeXY(12, vport.Center);
					this.writeXY(13, vport.SnapBasePoint);
					this.writeXY(14, vport.SnapSpacing);
					this.writeXY(15, vport.GridSpacing);
					this.writeXYZ(16, vport.Direction);
					this.writeXYZ(17, vport.Target);
					this.write(40, vport.ViewHeight);
					this.write(41, vport.AspectRatio);
					this.write(42, vport.LensLength);
					this.write(43, vport.FrontClippingPlane);
					this.write(44, vport.BackClippingPlane);
					this.write(50, degrees(vport.SnapRotation));
					this.write(51, degrees(vport.TwistAngle));
					this.write(71, vport.ViewMode);
					this.write(72, vport.CircleZoomPercent);
					this.write(75, vport.SnapOn);
					this.write(76, vport.ShowGrid);
					this.write(77, vport.IsometricSnap);
					this.write(78, vport.SnapIsoPair);
					break;
				case LineType lineType:
					this.write(3, lineType.Description ?? string.Empty);
					this.write(72, (short)lineType.Alignment);
					this.write(73, (short)lineType.Segments.Count);
					// The total pattern length is the sum of the absolute segment lengths. For
					// example, 0.5 and -0.25 give 0.75, while each 49 keeps its sign.
					this.write(40, lineType.Segments.Sum(s => Math.Abs(s.Length)));
					foreach (LineType.Segment segment in lineType.Segments)
					{
						this.write(49, segment.Length);
						if (this._r13)
						{
							// From AC1012 on, each segment gets a 74 of 0 after its length.
							this.write(74, (short)0);
						}
					}
					break;
				case Layer layer:
					// A true-color layer writes index 7 in 62 and its true color in 420, but only
					// from AC1018 on.
					short index = layer.Color.IsTrueColor ? (short)7 : layer.Color.Index;
					// The sign of 62 carries the on state. A layer with index 3 that is off is
					// written as -3.
					this.write(62, layer.IsOn ? index : (short)-index);
					if (layer.Color.IsTrueColor && this._version >= ACadVersion.AC1018)
					{
						this.write(420, layer.Color.TrueColor);
					}
					// A layer without a line type is written with "Continuous".
					this.write(6, layer.LineType?.Name ?? "Continuous");
					break;
				case TextStyle style:
					this.write(40, style.Height);
					this.write(41, style.Width);
					this.write(50, degrees(style.ObliqueAngle));
					this.write(71, style.MirrorFlag);
					this.write(42, style.LastHeight);
					this.write(3, style.Filename ?? string.Empty);
					this.write(4, style.BigFontFilename ?? string.Empty);
					break;
				case View view:
					this.write(40, view.Height);
					this.writeXY(10, view.Center);
					this.write(41, view.Width);
					this.writeXYZ(11, view.Direction);
					this.writeXYZ(12, view.Target);
					this.write(42, view.LensLength);
					this.write(43, view.FrontClipping);
					this.write(44, view.BackClipping);
					this.write(50, degrees(view.Angle));
					this.write(71, view.ViewMode);
					break;
				case UCS ucs:
					this.writeXYZ(10, ucs.Origin);
					this.writeXYZ(11, ucs.XAxis);
					this.writeXYZ(12, ucs.YAxis);
					break;
				case DimensionStyle dimStyle:
					this.writeDimensionStyle(dimStyle);
					break;
			}
			this.writeExtendedData(entry);
		}

		private void writeDimensionStyle(DimensionStyle style)
		{
			this.write(3, style.PostFix ?? string.Empty);
			this.write(4, style.AlternateDimensioningSuffix ?? string.Empty);
			// Before AC1015 the arrow blocks go by name under 6 and 7. From AC1015 they go by
			// handle under 343 and 344, each only when set.
			if (this._version < ACadVersion.AC1015)
			{
				this.write(6, style.DimArrow1?.Name ?? string.Empty);
				this.write(7, style.DimArrow2?.Name ?? string.Empty);
			}
			this.write(40, style.ScaleFactor);
			this.write(41, style.ArrowSize);
			this.write(42, style.ExtensionLineOffset);
			this.write(43, style.DimensionLineIncrement);
			this.write(44, style.ExtensionLineExtension);
			this.write(45, style.Rounding);
			this.write(46, style.DimensionLineExtension);
			this.write(47, style.PlusTolerance);
			this.write(48, style.MinusTolerance);
			this.write(140, style.TextHeight);
			this.write(141, style.CenterMarkSize);
			this.write(142, style.TickSize);
			this.write(143, style.AlternateUnitScaleFactor);
			this.write(144, style.LinearScaleFactor);
			this.write(145, style.TextVerticalPosition);
			this.write(146, style.ToleranceScaleFactor);
			this.write(147, style.DimensionLineGap);
			this.write(71, style.GenerateTolerances);
			this.write(72, style.LimitsGeneration);
			this.write(73, style.TextInsideHorizontal);
			this.write(74, style.TextOutsideHorizontal);
			this.write(75, style.SuppressFirstExtensionLine);
			this.write(76, style.SuppressSecondExtensionLine);
			this.write(77, style.TextVerticalAlignment);
			this.write(78, style.ZeroHandling);
			this.write(170, style.AlternateUnitDimensioning);
			this.write(171, style.AlternateUnitDecimalPlaces);
			this.write(172, style.TextOutsideExtensions);
			this.write(173, style.SeparateArrowBlocks);
			this.write(174, style.TextInsideExtensions);
			this.write(175, style.SuppressOutsideExtensions);
			// Dimension colors are written by their index only.
			this.write(176, style.DimensionLineColor.Index);
			this.write(177, style.ExtensionLineColor.Index);
			this.write(178, style.TextColor.Index);
			if (this._version >= ACadVersion.AC1015)
			{
				if (style.DimArrow1 != null)
				{
					this.writeHandle(343, style.DimArrow1.Handle);
				}
				if (style.DimArrow2 != null)
				{
					this.writeHandle(344, style.DimArrow2.Handle);
				}
			}
		}

		/// <summary>
		/// Every block with its entities; model and paper space only from AC1012 on, and empty,
		/// since their entities go to the ENTITIES section.
		/// </summary>
		private void writeBlocks()
		{
			this.beginSection("BLOCKS");
			foreach (BlockRecord record in this._document.BlockRecords)
			{
				// Model and paper space are skipped before AC1012. From AC1012 on they get BLOCK
				// and ENDBLK with nothing between, since their entities go to ENTITIES.
				bool space = record == this._document.ModelSpace || record == this._document.PaperSpace;
				if (space && !this._r13)
				{
					continue;
				}

				// The record is passed as owner because the Block case of writeEntity reads its
				// name and flags from it.
				this.writeEntity(record.BlockEntity, record, false);
				if (!space)
				{
					foreach (Entity entity in record.Entities)
					{
						this.writeEntity(entity, record, false);
					}
				}
				this.writeEntity(record.BlockEnd, record, false);
			}
			this.write(0, "ENDSEC");
		}

		private void writeEntities()
		{
			this.beginSection("ENTITIES");
			// A missing model or paper space is skipped.
			foreach (BlockRecord space in new[] { this._document.ModelSpace, this._document.PaperSpace })
			{
				if (space == null)
				{
					continue;
				}
				foreach (Entity entity in space.Entities)
				{
					// Entities of paper space are written with 67 set to 1.
					this.writeEntity(entity, space, space == this._document.PaperSpace);
				}
			}
			this.write(0, "ENDSEC");
		}

		private void writeObjects()
		{
			this.beginSection("OBJECTS");
			// Only the root dictionary is written, with no owner and no entries.
			this.write(0, this._root.ObjectName);
			this.writeHandle(5, this._root.Handle);
			this.writeHandle(330, 0);
			this.write(100, DxfSubclassMarker.Dictionary);
			this.write(281, (short)1);
			this.write(0, "ENDSEC");
		}

		private void beginSection(string name)
		{
			this.write(0, "SECTION");
			this.write(2, name);
		}

		private void write(int code, object value)
		{
			this._writer.Write(code, value);
		}

		private void writeHandle(int code, ulong handle)
		{
			// Handles are written as uppercase hex text, so 255 becomes "FF" and 0 becomes "0".
			this._writer.Write(code, handle.ToString("X"));
		}

		private void writeXY(int code, XY value)
		{
			this.write(code, value.X);
			// The Y value goes under the code plus 10, so 10 gives 10 and 20.
			this.write(code + 10, value.Y);
		}

		private void writeXYZ(int code, XYZ value)
		{
			this.write(code, value.X);
			this.write(code + 10, value.Y);
			this.write(code + 20, value.Z);
		}

		private static double degrees(double radians)
		{
			// Angles are stored in radians and written in degrees, so π/2 becomes 90.
			return radians * 180.0 / Math.PI;
		}
	}
}
