/*
 * Holds the settings of one named dimension style as plain properties, with no values computed
 * here. The two arrow block records are filled in by the style's template when a document is
 * built, after the names read from the file are looked up among the block records.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	/// <summary>
	/// The dimension variables of a named style; each maps to the header variable of the same
	/// meaning.
	/// </summary>
	[DxfName(DxfFileToken.TableDimstyle)]
	[DxfSubClass(DxfSubclassMarker.DimensionStyle)]
	public class DimensionStyle : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableDimstyle;

		public override string SubclassMarker => DxfSubclassMarker.DimensionStyle;

		/// <summary>
		/// Starts at 1, as do the linear and tolerance scale factors. The alternate unit scale
		/// factor and every other number start at 0.
		/// </summary>
		public double ScaleFactor { get; set; } = 1;
		public double ArrowSize { get; set; }
		public double ExtensionLineOffset { get; set; }
		public double DimensionLineIncrement { get; set; }
		public double ExtensionLineExtension { get; set; }
		public double Rounding { get; set; }
		public double DimensionLineExtension { get; set; }
		public double PlusTolerance { get; set; }
		public double MinusTolerance { get; set; }
		public double TextHeight { get; set; }
		public double CenterMarkSize { get; set; }
		public double TickSize { get; set; }
		public double AlternateUnitScaleFactor { get; set; }
		public double LinearScaleFactor { get; set; } = 1;
		public double TextVerticalPosition { get; set; }
		/// <summary>
		/// Every flag starts false.
		/// </summary>
		public bool GenerateTolerances { get; set; }
		public bool LimitsGeneration { get; set; }
		public bool TextInsideHorizontal { get; set; }
		public bool TextOutsideHorizontal { get; set; }
		public bool SuppressFirstExtensionLine { get; set; }
		public bool SuppressSecondExtensionLine { get; set; }
		public DimensionTextVerticalAlignment TextVerticalAlignment { get; set; }
		public ZeroHandling ZeroHandling { get; set; }
		public bool AlternateUnitDimensioning { get; set; }
		public short AlternateUnitDecimalPlaces { get; set; }
		public bool TextOutsideExtensions { get; set; }
		public bool SeparateArrowBlocks { get; set; }
		public bool TextInsideExtensions { get; set; }
		public bool SuppressOutsideExtensions { get; set; }
		/// <summary>
		/// Both text strings start null.
		/// </summary>
		public string PostFix { get; set; }
		public string AlternateDimensioningSuffix { get; set; }
		/// <summary>
		/// The dimension line, extension line and text colors all start as ByBlock.
		/// </summary>
		public Color DimensionLineColor { get; set; } = Color.ByBlock;
		public Color ExtensionLineColor { get; set; } = Color.ByBlock;
		public Color TextColor { get; set; } = Color.ByBlock;
		public double ToleranceScaleFactor { get; set; } = 1;
		public double DimensionLineGap { get; set; }

		/// <summary>
		/// The arrow blocks of the first and second dimension line ends, DIMBLK1 and DIMBLK2.
		/// </summary>
		public BlockRecord DimArrow1 { get; set; }

		/// <summary>
		/// Left null when no name was read or when the named block record was not found.
		/// </summary>
		public BlockRecord DimArrow2 { get; set; }
	}
}
