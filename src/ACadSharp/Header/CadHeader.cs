/*
 * Holds the header variables as plain auto-properties whose initializers give the values used when
 * a file lacks a variable; the attribute on each supplies the DXF name and group codes, and the
 * class itself reads, checks and clamps nothing. Variables that refer to table entries, such as
 * the current layer, line type, text style and UCS, are held as name strings. A reader that finds
 * them as handles must therefore turn them into names once the tables are built. Three group codes
 * mean an XYZ and two an XY.
 */
using ACadSharp.Attributes;
using ACadSharp.Tables;
using ACadSharp.Types.Units;
using CSMath;
using System;

namespace ACadSharp.Header
{
	/// <summary>
	/// The drawing's header variables. Each property marked with <see cref="CadSystemVariableAttribute"/>
	/// is written to the DXF HEADER section under that name and those group codes, in declaration
	/// order, which follows the order the pre-R13 reader reads them. Defaults are those of a new
	/// drawing, for variables a file does not hold.
	/// </summary>
	public class CadHeader
	{
		/// <summary>
		/// Written as $ACADVER by the DXF writer itself.
		/// </summary>
		public ACadVersion Version { get; set; } = ACadVersion.AC1018;

		/// <summary>
		/// Group codes 10, 20 and 30 carry the X, Y and Z of one point; the insertion base starts
		/// at the origin.
		/// </summary>
		[CadSystemVariable("$INSBASE", 10, 20, 30)] public XYZ ModelSpaceInsertionBase { get; set; } = XYZ.Zero;
		[CadSystemVariable("$PLINEGEN", 70)] public bool PolylineLineTypeGeneration { get; set; }
		/// <summary>
		/// Min starts at 1e20 on each axis and max at -1e20, so min lies above max and the box
		/// holds no point until real extents are set.
		/// </summary>
		[CadSystemVariable("$EXTMIN", 10, 20, 30)] public XYZ ModelSpaceExtMin { get; set; } = new XYZ(1e20, 1e20, 1e20);
		[CadSystemVariable("$EXTMAX", 10, 20, 30)] public XYZ ModelSpaceExtMax { get; set; } = new XYZ(-1e20, -1e20, -1e20);
		[CadSystemVariable("$LIMMIN", 10, 20)] public XY ModelSpaceLimitsMin { get; set; } = XY.Zero;
		/// <summary>
		/// Limits are 2D, so only codes 10 and 20 are used; the default sheet runs from (0, 0) to
		/// (12, 9).
		/// </summary>
		[CadSystemVariable("$LIMMAX", 10, 20)] public XY ModelSpaceLimitsMax { get; set; } = new XY(12, 9);

		[CadSystemVariable("$ORTHOMODE", 70)] public bool OrthoMode { get; set; }
		/// <summary>
		/// A bool sits in group 70, a 16-bit integer code, so the flag travels as an integer value.
		/// </summary>
		[CadSystemVariable("$REGENMODE", 70)] public bool RegenerationMode { get; set; } = true;
		[CadSystemVariable("$FILLMODE", 70)] public bool FillMode { get; set; } = true;
		[CadSystemVariable("$QTEXTMODE", 70)] public bool QuickTextMode { get; set; }
		[CadSystemVariable("$LTSCALE", 40)] public double LineTypeScale { get; set; } = 1.0;
		[CadSystemVariable("$TEXTSIZE", 40)] public double TextHeightDefault { get; set; } = 0.2;
		[CadSystemVariable("$TRACEWID", 40)] public double TraceWidthDefault { get; set; } = 0.05;
		/// <summary>
		/// The layer is held by name, not as a reference; "0" is also the name CadDocumentBuilder
		/// uses when it gives BLOCK and ENDBLK entities a layer.
		/// </summary>
		[CadSystemVariable("$CLAYER", 8)] public string CurrentLayerName { get; set; } = "0";
		/// <summary>
		/// Viewport is 1 in SpaceLineTypeScaling; Normal would give 0.
		/// </summary>
		[CadSystemVariable("$PSLTSCALE", 70)] public SpaceLineTypeScaling PaperSpaceLineTypeScaling { get; set; } = SpaceLineTypeScaling.Viewport;
		[CadSystemVariable("$TREEDEPTH", 70)] public short SpatialIndexMaxTreeDepth { get; set; } = 3020;
		[CadSystemVariable("$LUNITS", 70)] public LinearUnitFormat LinearUnitFormat { get; set; } = LinearUnitFormat.Decimal;
		[CadSystemVariable("$LUPREC", 70)] public short LinearUnitPrecision { get; set; } = 4;
		[CadSystemVariable("$SKETCHINC", 40)] public double SketchIncrement { get; set; } = 0.1;
		[CadSystemVariable("$FILLETRAD", 40)] public double FilletRadius { get; set; }
		/// <summary>
		/// These have no initializer, so they start at the zero value of their type: the enum's 0
		/// member and a precision of 0.
		/// </summary>
		[CadSystemVariable("$AUNITS", 70)] public AngularUnitFormat AngularUnit { get; set; }
		[CadSystemVariable("$AUPREC", 70)] public short AngularUnitPrecision { get; set; }
		/// <summary>
		/// Held by name like the layer; a DWG build overwrites it with the name of the style that
		/// the TEXTSTYLE handle finds.
		/// </summary>
		[CadSystemVariable("$TEXTSTYLE", 7)] public string CurrentTextStyleName { get; set; } = "Standard";
		/// <summary>
		/// Starts at 0, which the ObjectSnapMode summary gives as no snap modes.
		/// </summary>
		[CadSystemVariable("$OSMODE", 70)] public ObjectSnapMode ObjectSnapMode { get; set; }
		/// <summary>
		/// The default is 1; the enum declares only that member, so 0 and 2 can only arrive by
		/// casting.
		/// </summary>
		[CadSystemVariable("$ATTMODE", 70)] public AttributeVisibilityMode AttributeVisibility { get; set; } = AttributeVisibilityMode.Normal;
		[CadSystemVariable("$MENU", 1)] public string MenuFileName { get; set; } = "acad";

		/// <summary>
		/// Dimension sizes come as reals in group 40; arrows and text default to 0.18 and the
		/// center mark to 0.09.
		/// </summary>
		[CadSystemVariable("$DIMSCALE", 40)] public double DimensionScaleFactor { get; set; } = 1.0;
		[CadSystemVariable("$DIMASZ", 40)] public double DimensionArrowSize { get; set; } = 0.18;
		[CadSystemVariable("$DIMEXO", 40)] public double DimensionExtensionLineOffset { get; set; } = 0.0625;
		[CadSystemVariable("$DIMDLI", 40)] public double DimensionLineIncrement { get; set; } = 0.38;
		[CadSystemVariable("$DIMEXE", 40)] public double DimensionExtensionLineExtension { get; set; } = 0.18;
		/// <summary>
		/// Both tolerances start at 0, and tolerance generation below is off by default.
		/// </summary>
		[CadSystemVariable("$DIMTP", 40)] public double DimensionPlusTolerance { get; set; }
		[CadSystemVariable("$DIMTM", 40)] public double DimensionMinusTolerance { get; set; }
		[CadSystemVariable("$DIMTXT", 40)] public double DimensionTextHeight { get; set; } = 0.18;
		[CadSystemVariable("$DIMCEN", 40)] public double DimensionCenterMarkSize { get; set; } = 0.09;
		[CadSystemVariable("$DIMTSZ", 40)] public double DimensionTickSize { get; set; }
		[CadSystemVariable("$DIMTOL", 70)] public bool DimensionGenerateTolerances { get; set; }
		[CadSystemVariable("$DIMLIM", 70)] public bool DimensionLimitsGeneration { get; set; }
		/// <summary>
		/// Text inside and outside the extension lines defaults to horizontal; the flags that
		/// follow default to false.
		/// </summary>
		[CadSystemVariable("$DIMTIH", 70)] public bool DimensionTextInsideHorizontal { get; set; } = true;
		[CadSystemVariable("$DIMTOH", 70)] public bool DimensionTextOutsideHorizontal { get; set; } = true;
		[CadSystemVariable("$DIMSE1", 70)] public bool DimensionSuppressFirstExtensionLine { get; set; }
		[CadSystemVariable("$DIMSE2", 70)] public bool DimensionSuppressSecondExtensionLine { get; set; }
		/// <summary>
		/// An enum in group 70 with no initializer, so it starts at the enum's zero value.
		/// </summary>
		[CadSystemVariable("$DIMTAD", 70)] public DimensionTextVerticalAlignment DimensionTextVerticalAlignment { get; set; }
		[CadSystemVariable("$LIMCHECK", 70)] public bool LimitCheckingOn { get; set; }

		/// <summary>
		/// Elevation and thickness start at 0.
		/// </summary>
		[CadSystemVariable("$ELEVATION", 40)] public double Elevation { get; set; }
		[CadSystemVariable("$THICKNESS", 40)] public double ThicknessDefault { get; set; }
		[CadSystemVariable("$BLIPMODE", 70)] public bool BlipMode { get; set; }
		/// <summary>
		/// ZeroHandling starts at its zero value, since no initializer is given.
		/// </summary>
		[CadSystemVariable("$DIMZIN", 70)] public ZeroHandling DimensionZeroHandling { get; set; }
		[CadSystemVariable("$DIMRND", 40)] public double DimensionRounding { get; set; }
		[CadSystemVariable("$DIMDLE", 40)] public double DimensionLineExtension { get; set; }
		/// <summary>
		/// Block names default to an empty string, not null, unless a caller sets null.
		/// </summary>
		[CadSystemVariable("$DIMBLK", 1)] public string DimensionBlockName { get; set; } = string.Empty;
		/// <summary>
		/// Group 62 is a color number; ByLayer makes new entities take their layer's color.
		/// </summary>
		[CadSystemVariable("$CECOLOR", 62)] public Color CurrentEntityColor { get; set; } = Color.ByLayer;
		/// <summary>
		/// "ByLayer" equals CadDocumentBuilder.ByLayerName, an entry that BuildDocument creates in
		/// the line type table when it is missing, so after a build the default name can be found
		/// there.
		/// </summary>
		[CadSystemVariable("$CELTYPE", 6)] public string CurrentLineTypeName { get; set; } = "ByLayer";

		/// <summary>
		/// Group 40 is a real, so dates and times go out as numbers; these two have no initializer
		/// and stay default(DateTime) until a reader sets them.
		/// </summary>
		[CadSystemVariable("$TDCREATE", 40)] public DateTime CreateDateTime { get; set; }
		[CadSystemVariable("$TDUPDATE", 40)] public DateTime UpdateDateTime { get; set; }
		/// <summary>
		/// Both timers start at zero length.
		/// </summary>
		[CadSystemVariable("$TDINDWG", 40)] public TimeSpan TotalEditingTime { get; set; } = TimeSpan.Zero;
		[CadSystemVariable("$TDUSRTIMER", 40)] public TimeSpan UserElapsedTimeSpan { get; set; } = TimeSpan.Zero;
		[CadSystemVariable("$USRTIMER", 70)] public bool UserTimer { get; set; } = true;
		[CadSystemVariable("$SKPOLY", 70)] public bool SketchPolylines { get; set; }
		/// <summary>
		/// Group 50 is an angle; the base angle starts at 0, with AngularDirection at its zero
		/// value.
		/// </summary>
		[CadSystemVariable("$ANGBASE", 50)] public double AngleBase { get; set; }
		[CadSystemVariable("$ANGDIR", 70)] public AngularDirection AngularDirection { get; set; }
		/// <summary>
		/// Point style and size both start at 0.
		/// </summary>
		[CadSystemVariable("$PDMODE", 70)] public short PointDisplayMode { get; set; }
		[CadSystemVariable("$PDSIZE", 40)] public double PointDisplaySize { get; set; }
		[CadSystemVariable("$PLINEWID", 40)] public double PolylineWidthDefault { get; set; }

		/// <summary>
		/// Five user integers in group 70 and five user reals in group 40, all starting at 0.
		/// </summary>
		[CadSystemVariable("$USERI1", 70)] public short UserShort1 { get; set; }
		[CadSystemVariable("$USERI2", 70)] public short UserShort2 { get; set; }
		[CadSystemVariable("$USERI3", 70)] public short UserShort3 { get; set; }
		[CadSystemVariable("$USERI4", 70)] public short UserShort4 { get; set; }
		[CadSystemVariable("$USERI5", 70)] public short UserShort5 { get; set; }
		[CadSystemVariable("$USERR1", 40)] public double UserDouble1 { get; set; }
		[CadSystemVariable("$USERR2", 40)] public double UserDouble2 { get; set; }
		[CadSystemVariable("$USERR3", 40)] public double UserDouble3 { get; set; }
		[CadSystemVariable("$USERR4", 40)] public double UserDouble4 { get; set; }
		[CadSystemVariable("$USERR5", 40)] public double UserDouble5 { get; set; }

		[CadSystemVariable("$DIMALT", 70)] public bool DimensionAlternateUnitDimensioning { get; set; }
		/// <summary>
		/// Alternate units are off, yet their settings keep defaults: 2 decimal places and a scale
		/// factor of 25.4.
		/// </summary>
		[CadSystemVariable("$DIMALTD", 70)] public short DimensionAlternateUnitDecimalPlaces { get; set; } = 2;
		[CadSystemVariable("$DIMASO", 70)] public bool AssociatedDimensions { get; set; } = true;
		[CadSystemVariable("$DIMSHO", 70)] public bool UpdateDimensionsWhileDragging { get; set; } = true;
		/// <summary>
		/// Both suffix strings start empty.
		/// </summary>
		[CadSystemVariable("$DIMPOST", 1)] public string DimensionPostFix { get; set; } = string.Empty;
		[CadSystemVariable("$DIMAPOST", 1)] public string DimensionAlternateDimensioningSuffix { get; set; } = string.Empty;
		[CadSystemVariable("$DIMALTF", 40)] public double DimensionAlternateUnitScaleFactor { get; set; } = 25.4;
		[CadSystemVariable("$DIMLFAC", 40)] public double DimensionLinearScaleFactor { get; set; } = 1.0;
		/// <summary>
		/// Starts at 8 segments; the frame flag after it starts false.
		/// </summary>
		[CadSystemVariable("$SPLINESEGS", 70)] public short NumberOfSplineSegments { get; set; } = 8;
		[CadSystemVariable("$SPLFRAME", 70)] public bool ShowSplineControlPoints { get; set; }
		[CadSystemVariable("$CHAMFERA", 40)] public double ChamferDistance1 { get; set; }
		[CadSystemVariable("$CHAMFERB", 40)] public double ChamferDistance2 { get; set; }
		[CadSystemVariable("$MIRRTEXT", 70)] public bool MirrorText { get; set; } = true;

		/// <summary>
		/// The model-space UCS defaults to the world axes: origin (0, 0, 0), X (1, 0, 0) and Y (0,
		/// 1, 0). The paper-space set further down starts the same way.
		/// </summary>
		[CadSystemVariable("$UCSORG", 10, 20, 30)] public XYZ ModelSpaceOrigin { get; set; } = XYZ.Zero;
		[CadSystemVariable("$UCSXDIR", 10, 20, 30)] public XYZ ModelSpaceXAxis { get; set; } = new XYZ(1, 0, 0);
		[CadSystemVariable("$UCSYDIR", 10, 20, 30)] public XYZ ModelSpaceYAxis { get; set; } = new XYZ(0, 1, 0);
		[CadSystemVariable("$DIMTOFL", 70)] public bool DimensionTextOutsideExtensions { get; set; }
		/// <summary>
		/// Both arrow block names start empty, as $DIMBLK does.
		/// </summary>
		[CadSystemVariable("$DIMBLK1", 1)] public string DimensionBlockNameFirst { get; set; } = string.Empty;
		[CadSystemVariable("$DIMBLK2", 1)] public string DimensionBlockNameSecond { get; set; } = string.Empty;
		[CadSystemVariable("$DIMSAH", 70)] public bool DimensionSeparateArrowBlocks { get; set; }
		[CadSystemVariable("$DIMTIX", 70)] public bool DimensionTextInsideExtensions { get; set; }
		[CadSystemVariable("$DIMSOXD", 70)] public bool DimensionSuppressOutsideExtensions { get; set; }
		[CadSystemVariable("$DIMTVP", 40)] public double DimensionTextVerticalPosition { get; set; }
		/// <summary>
		/// All five surface settings default to 6; SurfaceType is a plain short, not an enum.
		/// </summary>
		[CadSystemVariable("$SURFU", 70)] public short SurfaceDensityU { get; set; } = 6;
		[CadSystemVariable("$SURFV", 70)] public short SurfaceDensityV { get; set; } = 6;
		[CadSystemVariable("$SURFTYPE", 70)] public short SurfaceType { get; set; } = 6;
		[CadSystemVariable("$SURFTAB1", 70)] public short SurfaceMeshTabulationCount1 { get; set; } = 6;
		[CadSystemVariable("$SURFTAB2", 70)] public short SurfaceMeshTabulationCount2 { get; set; } = 6;
		[CadSystemVariable("$SPLINETYPE", 70)] public SplineType SplineType { get; set; } = SplineType.CubicBSpline;
		/// <summary>
		/// Empty by default; a DWG build replaces it with the name of the UCS that the
		/// UCSNAME_MSPACE handle finds.
		/// </summary>
		[CadSystemVariable("$UCSNAME", 2)] public string ModelSpaceUcsName { get; set; } = string.Empty;
		[CadSystemVariable("$WORLDVIEW", 70)] public bool WorldView { get; set; } = true;

		// Held only from R11 on.
		[CadSystemVariable("$DIMCLRD", 70)] public Color DimensionLineColor { get; set; } = Color.ByBlock;
		/// <summary>
		/// All three dimension colors default to ByBlock, unlike the current entity color, which is
		/// ByLayer.
		/// </summary>
		[CadSystemVariable("$DIMCLRE", 70)] public Color DimensionExtensionLineColor { get; set; } = Color.ByBlock;
		[CadSystemVariable("$DIMCLRT", 70)] public Color DimensionTextColor { get; set; } = Color.ByBlock;
		/// <summary>
		/// FacesInEntityColorEdgesInBlack has the value 3.
		/// </summary>
		[CadSystemVariable("$SHADEDGE", 70)] public ShadeEdgeType ShadeEdge { get; set; } = ShadeEdgeType.FacesInEntityColorEdgesInBlack;
		/// <summary>
		/// A percentage held as a short; 70 by default.
		/// </summary>
		[CadSystemVariable("$SHADEDIF", 70)] public short ShadeDiffuseToAmbientPercentage { get; set; } = 70;
		/// <summary>
		/// UnitMode has no initializer and starts at 0.
		/// </summary>
		[CadSystemVariable("$UNITMODE", 70)] public short UnitMode { get; set; }
		/// <summary>
		/// The tolerance scale factor starts at 1.
		/// </summary>
		[CadSystemVariable("$DIMTFAC", 40)] public double DimensionToleranceScaleFactor { get; set; } = 1.0;
		[CadSystemVariable("$PUCSORG", 10, 20, 30)] public XYZ PaperSpaceUcsOrigin { get; set; } = XYZ.Zero;
		[CadSystemVariable("$PUCSXDIR", 10, 20, 30)] public XYZ PaperSpaceUcsXAxis { get; set; } = new XYZ(1, 0, 0);
		[CadSystemVariable("$PUCSYDIR", 10, 20, 30)] public XYZ PaperSpaceUcsYAxis { get; set; } = new XYZ(0, 1, 0);
		/// <summary>
		/// Empty until a DWG build sets it from the UCS that the UCSNAME_PSPACE handle finds.
		/// </summary>
		[CadSystemVariable("$PUCSNAME", 2)] public string PaperSpaceUcsName { get; set; } = string.Empty;
		[CadSystemVariable("$TILEMODE", 70)] public bool ShowModelSpace { get; set; } = true;
		[CadSystemVariable("$PLIMCHECK", 70)] public bool PaperSpaceLimitsChecking { get; set; }
		/// <summary>
		/// Paper-space extents start inverted like the model-space ones, with min at 1e20 and max
		/// at -1e20.
		/// </summary>
		[CadSystemVariable("$PEXTMIN", 10, 20, 30)] public XYZ PaperSpaceExtMin { get; set; } = new XYZ(1e20, 1e20, 1e20);
		[CadSystemVariable("$PEXTMAX", 10, 20, 30)] public XYZ PaperSpaceExtMax { get; set; } = new XYZ(-1e20, -1e20, -1e20);
		/// <summary>
		/// Paper-space limits share the model-space defaults of (0, 0) to (12, 9).
		/// </summary>
		[CadSystemVariable("$PLIMMIN", 10, 20)] public XY PaperSpaceLimitsMin { get; set; } = XY.Zero;
		[CadSystemVariable("$PLIMMAX", 10, 20)] public XY PaperSpaceLimitsMax { get; set; } = new XY(12, 9);
		[CadSystemVariable("$PINSBASE", 10, 20, 30)] public XYZ PaperSpaceInsertionBase { get; set; } = XYZ.Zero;
		/// <summary>
		/// The viewport count limit starts at 64.
		/// </summary>
		[CadSystemVariable("$MAXACTVP", 70)] public short MaxViewportCount { get; set; } = 64;
		/// <summary>
		/// The dimension line gap starts at 0.09, equal to the center mark size.
		/// </summary>
		[CadSystemVariable("$DIMGAP", 40)] public double DimensionLineGap { get; set; } = 0.09;
		[CadSystemVariable("$PELEVATION", 40)] public double PaperSpaceElevation { get; set; }
		[CadSystemVariable("$VISRETAIN", 70)] public bool RetainXRefDependentVisibilitySettings { get; set; } = true;
	}
}
