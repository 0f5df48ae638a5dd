/*
 * Reads the fixed-layout header variable block of a pre-R13 drawing in one sequential pass,
 * starting at the offset the file header gives. Values it knows are stored on the CadHeader, and
 * the rest are read and discarded. Fields carry no tags, so every read must consume exactly what
 * the format puts there, and one missing or extra read shifts every later value. During the pass
 * it records table descriptors in the file header's table map. At the end it turns the stored
 * table indexes for layer, text style, UCS and line type into handles through that map. Version
 * and variable-count checks decide whether the trailing blocks are read.
 */
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using ACadSharp.Header;
using System;
using System.Linq;
using ACadSharp.Types.Units;

namespace ACadSharp.IO.DWG
{
    /// <summary>
    /// Works on the file header and CadHeader it is given, filling the header and adding table
    /// descriptors to the file header.
    /// </summary>
    internal class DwgHeaderReaderAC09 : DwgSectionIO
	{

		public override string SectionName { get { return DwgSectionDefinition.Header; } }

		private readonly DwgFileHeaderAC09 _fileHeader;
		private readonly CadHeader _header;

		private readonly DwgStreamReaderAC09 _reader;

		/// <summary>
		/// The header's version is set here so it is in place before any variables are read.
		/// </summary>
		public DwgHeaderReaderAC09(ACadVersion version, DwgStreamReaderAC09 reader, DwgFileHeaderAC09 fileHeader, CadHeader header) : base(version)
		{
			_reader = reader;
			_fileHeader = fileHeader;
			_header = header;
			_header.Version = version;
		}

		/// <summary>
		/// Needs the file header's seeker and its LAYER, STYLE and LTYPE descriptors set
		/// beforehand, since they are only read here. If a descriptor is missing, the matching
		/// handle stays null.
		/// </summary>
		public void Read(out DwgHeaderHandlesCollection headerHandles)
		{
			headerHandles = new DwgHeaderHandlesCollection();
			// Seeks absolutely, so the method does not depend on where earlier reads left the
			// stream.
			_reader.Position = _fileHeader.HeaderVariablesSeeker;
			_header.ModelSpaceInsertionBase = _reader.Read3RawDouble();
			_header.PolylineLineTypeGeneration = _reader.ReadShort() != 0;
			_header.ModelSpaceExtMin = _reader.Read3RawDouble();
			_header.ModelSpaceExtMax = _reader.Read3RawDouble();
			_header.ModelSpaceLimitsMin = _reader.Read2RawDouble();
			_header.ModelSpaceLimitsMax = _reader.Read2RawDouble();
			// Values with no destination are still read, only to keep later fields aligned.
			_reader.Read3RawDouble();
			_reader.ReadDouble();
			_reader.ReadShort();
			_reader.Read2RawDouble();
			_reader.Read2RawDouble();
			_reader.ReadDouble();
			_reader.ReadShort();
			_reader.ReadShort();
			_reader.ReadShort();
			_reader.Read2RawDouble();
			_header.OrthoMode = _reader.ReadShort() != 0;
			_header.RegenerationMode = _reader.ReadShort() != 0;
			_header.FillMode = _reader.ReadShort() != 0;
			_header.QuickTextMode = _reader.ReadShort() != 0;
			_reader.ReadShort();
			_header.LineTypeScale = _reader.ReadDouble();
			_header.TextHeightDefault = _reader.ReadDouble();
			_header.TraceWidthDefault = _reader.ReadDouble();
			// Holds a position in the LAYER table, not a handle; it is resolved after the whole
			// block is read.
			short currentLayerIndex = _reader.ReadShort();
			_reader.ReadInt();
			_reader.ReadInt();
			_reader.ReadShort();
			// Both shorts are read for every version because their bytes always occupy this slot;
			// only R11 and later assign them.
			short paperSpaceLineTypeScaling = _reader.ReadShort();
			short treeDepth = _reader.ReadShort();
			if (R11Plus)
			{
				// A nonzero value maps to Viewport and zero maps to Normal.
				_header.PaperSpaceLineTypeScaling = paperSpaceLineTypeScaling != 0 ? SpaceLineTypeScaling.Viewport : SpaceLineTypeScaling.Normal;
				_header.SpatialIndexMaxTreeDepth = treeDepth;
			}
			_reader.ReadShort();
			_reader.ReadDouble();
			_header.LinearUnitFormat = (LinearUnitFormat)_reader.ReadShort();
			_header.LinearUnitPrecision = _reader.ReadShort();
			_reader.ReadShort();
			_reader.Read2RawDouble();
			_header.SketchIncrement = _reader.ReadDouble();
			_header.FilletRadius = _reader.ReadDouble();
			_header.AngularUnit = (AngularUnitFormat)_reader.ReadShort();
			_header.AngularUnitPrecision = _reader.ReadShort();
			// Index into the STYLE table, resolved into a handle at the end.
			short textStyleIndex = _reader.ReadShort();
			// Goes through ushort so the 16 bits are taken as unsigned; a raw value of -1 becomes
			// 65535 before the enum cast.
			_header.ObjectSnapMode = (ObjectSnapMode)(ushort)_reader.ReadShort();
			_header.AttributeVisibility = (AttributeVisibilityMode)_reader.ReadShort();
			_header.MenuFileName = _reader.ReadFixedText(15);
			_header.DimensionScaleFactor = _reader.ReadDouble();
			_header.DimensionArrowSize = _reader.ReadDouble();
			_header.DimensionExtensionLineOffset = _reader.ReadDouble();
			_header.DimensionLineIncrement = _reader.ReadDouble();
			_header.DimensionExtensionLineExtension = _reader.ReadDouble();
			_header.DimensionPlusTolerance = _reader.ReadDouble();
			_header.DimensionMinusTolerance = _reader.ReadDouble();
			_header.DimensionTextHeight = _reader.ReadDouble();
			_header.DimensionCenterMarkSize = _reader.ReadDouble();
			_header.DimensionTickSize = _reader.ReadDouble();
			_header.DimensionGenerateTolerances = _reader.ReadByte() != 0;
			_header.DimensionLimitsGeneration = _reader.ReadByte() != 0;
			_header.DimensionTextInsideHorizontal = _reader.ReadByte() != 0;
			_header.DimensionTextOutsideHorizontal = _reader.ReadByte() != 0;
			_header.DimensionSuppressFirstExtensionLine = _reader.ReadByte() != 0;
			_header.DimensionSuppressSecondExtensionLine = _reader.ReadByte() != 0;
			_header.DimensionTextVerticalAlignment = (DimensionTextVerticalAlignment)_reader.ReadByte();
			_header.LimitCheckingOn = _reader.ReadShort() != 0;
			_reader.ReadFixedText(45);
			_header.Elevation = _reader.ReadDouble();
			_header.ThicknessDefault = _reader.ReadDouble();
			_reader.Read3RawDouble();
			// Six 3D points are read and discarded to keep alignment.
			for (int i = 0; i < 6; i++)
			{
				_reader.Read3RawDouble();
			}
			_reader.ReadShort();
			_header.BlipMode = _reader.ReadShort() != 0;
			_header.DimensionZeroHandling = (ZeroHandling)_reader.ReadByte();
			_header.DimensionRounding = _reader.ReadDouble();
			_header.DimensionLineExtension = _reader.ReadDouble();
			_header.DimensionBlockName = _reader.ReadFixedText(33);
			_reader.ReadShort();
			_reader.ReadShort();
			_header.CurrentEntityColor = new Color(_reader.ReadShort());
			// Index into the LTYPE table; it may also hold a ByBlock sentinel, which is checked at
			// the end.
			short currentLineTypeIndex = _reader.ReadShort();
			_header.CreateDateTime = _reader.Read8BitJulianDate();
			_header.UpdateDateTime = _reader.Read8BitJulianDate();
			// Each span takes two 32-bit ints (days, then milliseconds); see readTimeSpan.
			_header.TotalEditingTime = readTimeSpan();
			_header.UserElapsedTimeSpan = readTimeSpan();
			_header.UserTimer = _reader.ReadShort() != 0;
			_reader.ReadShort();
			_header.SketchPolylines = _reader.ReadShort() != 0;
			// Fourteen bytes are skipped unread.
			_reader.ReadBytes(14);
			_header.AngleBase = _reader.ReadDouble();
			_header.AngularDirection = (AngularDirection)_reader.ReadShort();
			_header.PointDisplayMode = _reader.ReadShort();
			_header.PointDisplaySize = _reader.ReadDouble();
			_header.PolylineWidthDefault = _reader.ReadDouble();
			_header.UserShort1 = _reader.ReadShort();
			_header.UserShort2 = _reader.ReadShort();
			_header.UserShort3 = _reader.ReadShort();
			_header.UserShort4 = _reader.ReadShort();
			_header.UserShort5 = _reader.ReadShort();
			_header.UserDouble1 = _reader.ReadDouble();
			_header.UserDouble2 = _reader.ReadDouble();
			_header.UserDouble3 = _reader.ReadDouble();
			_header.UserDouble4 = _reader.ReadDouble();
			_header.UserDouble5 = _reader.ReadDouble();
			_header.DimensionAlternateUnitDimensioning = _reader.ReadByte() != 0;
			_header.DimensionAlternateUnitDecimalPlaces = _reader.ReadByte();
			_header.AssociatedDimensions = _reader.ReadByte() != 0;
			_header.UpdateDimensionsWhileDragging = _reader.ReadByte() != 0;
			_header.DimensionPostFix = _reader.ReadFixedText(16);
			_header.DimensionAlternateDimensioningSuffix = _reader.ReadFixedText(16);
			_header.DimensionAlternateUnitScaleFactor = _reader.ReadDouble();
			_header.DimensionLinearScaleFactor = _reader.ReadDouble();
			_header.NumberOfSplineSegments = _reader.ReadShort();
			_header.ShowSplineControlPoints = _reader.ReadShort() != 0;
			_reader.ReadShort();
			_reader.ReadShort();
			_header.ChamferDistance1 = _reader.ReadDouble();
			_header.ChamferDistance2 = _reader.ReadDouble();
			_header.MirrorText = _reader.ReadShort() != 0;
			// R9 files end the shared block after MIRRTEXT; the rest of it starts with R10, so the
			// model space UCS index stays -1 and resolves to no handle.
			short modelSpaceUcsIndex = -1;
			if (_version >= ACadVersion.AC1006)
			{
				// Stores the UCS descriptor that getEntryHandle later uses to resolve both UCS
				// indexes.
				readTableDescriptor("UCS");
				_reader.ReadShort();
				_header.ModelSpaceOrigin = _reader.Read3RawDouble();
				_header.ModelSpaceXAxis = _reader.Read3RawDouble();
				_header.ModelSpaceYAxis = _reader.Read3RawDouble();
				_reader.Read3RawDouble();
				_reader.ReadDouble();
				_reader.ReadDouble();
				_reader.ReadDouble();
				_reader.ReadDouble();
				_reader.ReadShort();
				_header.DimensionTextOutsideExtensions = _reader.ReadByte() != 0;
				_header.DimensionBlockNameFirst = _reader.ReadFixedText(33);
				_header.DimensionBlockNameSecond = _reader.ReadFixedText(33);
				_header.DimensionSeparateArrowBlocks = _reader.ReadByte() != 0;
				_header.DimensionTextInsideExtensions = _reader.ReadByte() != 0;
				_header.DimensionSuppressOutsideExtensions = _reader.ReadByte() != 0;
				_header.DimensionTextVerticalPosition = _reader.ReadDouble();
				_reader.ReadFixedText(33);
				_reader.ReadShort();
				_reader.ReadBytes(8);
				_header.SurfaceDensityU = _reader.ReadShort();
				_header.SurfaceDensityV = _reader.ReadShort();
				_header.SurfaceType = _reader.ReadShort();
				_header.SurfaceMeshTabulationCount1 = _reader.ReadShort();
				_header.SurfaceMeshTabulationCount2 = _reader.ReadShort();
				readTableDescriptor("VPORT");
				_reader.ReadShort();
				_header.SplineType = (SplineType)_reader.ReadShort();
				_reader.ReadShort();
				// Index into the UCS table just described, resolved at the end.
				modelSpaceUcsIndex = _reader.ReadShort();
			}
			// Files declaring fewer than 160 header variables end the shared block here, so the
			// APPID descriptor and world-view flag are left unread.
			if (_fileHeader.HeaderVariablesCount >= 160)
			{
				readTableDescriptor("APPID");
				_header.WorldView = _reader.ReadShort() != 0;
			}
			// Starts at -1 so getEntryHandle returns null for the paper space UCS when the R11
			// block is absent.
			short paperSpaceUcsIndex = -1;
			if (R11Plus)
			{
				_reader.ReadShort();
				_reader.ReadShort();
				readTableDescriptor("DIMSTYLE");
				_reader.ReadBytes(5);
				_header.DimensionLineColor = new Color(_reader.ReadShort());
				_header.DimensionExtensionLineColor = new Color(_reader.ReadShort());
				_header.DimensionTextColor = new Color(_reader.ReadShort());
				_header.ShadeEdge = (ShadeEdgeType)_reader.ReadShort();
				_header.ShadeDiffuseToAmbientPercentage = _reader.ReadShort();
				_reader.ReadShort();
				_header.UnitMode = _reader.ReadShort();
				for (int j = 0; j < 4; j++)
				{
					_reader.ReadDouble();
				}
				for (int l = 0; l < 4; l++)
				{
					_reader.ReadFixedText(32);
				}
				_header.DimensionToleranceScaleFactor = _reader.ReadDouble();
				_header.PaperSpaceUcsOrigin = _reader.Read3RawDouble();
				_header.PaperSpaceUcsXAxis = _reader.Read3RawDouble();
				_header.PaperSpaceUcsYAxis = _reader.Read3RawDouble();
				paperSpaceUcsIndex = _reader.ReadShort();
				_header.ShowModelSpace = _reader.ReadShort() != 0;
				_header.PaperSpaceLimitsChecking = _reader.ReadShort() != 0;
				_reader.ReadShort();
				_header.PaperSpaceExtMin = _reader.Read3RawDouble();
				_header.PaperSpaceExtMax = _reader.Read3RawDouble();
				_header.PaperSpaceLimitsMin = _reader.Read2RawDouble();
				_header.PaperSpaceLimitsMax = _reader.Read2RawDouble();
				_header.PaperSpaceInsertionBase = _reader.Read3RawDouble();
				readTableDescriptor("VX");
				_header.MaxViewportCount = _reader.ReadShort();
				_header.DimensionLineGap = _reader.ReadDouble();
				_header.PaperSpaceElevation = _reader.ReadDouble();
				// Read only when at least 205 variables are declared; otherwise the setting keeps
				// its existing value.
				if (_fileHeader.HeaderVariablesCount >= 205)
				{
					_header.RetainXRefDependentVisibilitySettings = _reader.ReadShort() != 0;
				}
			}
			// Resolved only after the pass, because the UCS descriptor these lookups need is read
			// partway through the block.
			headerHandles.CLAYER = getEntryHandle("LAYER", currentLayerIndex);
			headerHandles.TEXTSTYLE = getEntryHandle("STYLE", textStyleIndex);
			headerHandles.UCSNAME_MSPACE = getEntryHandle("UCS", modelSpaceUcsIndex);
			headerHandles.UCSNAME_PSPACE = getEntryHandle("UCS", paperSpaceUcsIndex);
			// Model and paper space handles come straight from the file header, with no table
			// lookup.
			headerHandles.MODEL_SPACE = _fileHeader.ModelSpaceHandle;
			headerHandles.PAPER_SPACE = _fileHeader.PaperSpaceHandle;
			headerHandles.CELTYPE = getEntryHandle("LTYPE", currentLineTypeIndex);
			// Falls back to the ByBlock name only when the index matched no LTYPE entry.
			if (!headerHandles.CELTYPE.HasValue && IsByBlockLineType(_version, currentLineTypeIndex))
			{
				_header.CurrentLineTypeName = "ByBlock";
			}
		}

		/// <summary>
		/// 32766 means ByBlock in every version; 255 means it only before AC1009, whose entities
		/// hold the index in one byte. For example, 255 gives true for AC1006 and false for AC1009.
		/// </summary>
		public static bool IsByBlockLineType(ACadVersion version, int index)
		{
			return index == 32766 || (version < ACadVersion.AC1009 && index == 255);
		}

		/// <summary>
		/// Returns null for a negative index, a table name missing from the map, or an index at or
		/// past the table's count. With Count 5, index 4 resolves and index 5 gives null.
		/// </summary>
		private ulong? getEntryHandle(string table, int index)
		{
			if (index >= 0 && _fileHeader.Tables.TryGetValue(table, out var descriptor) && index < descriptor.Count)
			{
				return _fileHeader.GetEntryHandle(table, index);
			}
			return null;
		}

		/// <summary>
		/// Layout is item size, count, one ignored short, then a 32-bit seeker. A later descriptor
		/// with the same name replaces the earlier one.
		/// </summary>
		private void readTableDescriptor(string name)
		{
			DwgFileHeaderAC09.TableDescriptor descriptor = default;
			descriptor.ItemSize = _reader.ReadShort();
			descriptor.Count = _reader.ReadShort();
			_reader.ReadShort();
			descriptor.Seeker = _reader.ReadInt();
			_fileHeader.Tables[name] = descriptor;
		}

		/// <summary>
		/// Reads a day count, then milliseconds. For example, 2 and 3600000 give two days and one
		/// hour. If either part is negative, the result is TimeSpan.Zero.
		/// </summary>
		private TimeSpan readTimeSpan()
		{
			int days = _reader.ReadInt();
			int milliseconds = _reader.ReadInt();
			if (days < 0 || milliseconds < 0)
			{
				return TimeSpan.Zero;
			}
			return TimeSpan.FromDays(days) + TimeSpan.FromMilliseconds(milliseconds);
		}
	}
}
