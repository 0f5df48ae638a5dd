/*
 * Builds a line type by appending the segments in read order after the common build. The total
 * length read from the file stays on the template.
 */
using ACadSharp.Tables;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	internal class CadLineTypeTemplate : CadTableEntryTemplate<LineType>
	{
		/// <summary>
		/// The pattern length the file stores; the segments give it again.
		/// </summary>
		public double TotalLen { get; set; }

		public List<SegmentTemplate> SegmentTemplates { get; } = new List<SegmentTemplate>();

		public class SegmentTemplate
		{
			/// <summary>
			/// Each template creates its segment up front; the build adds that same segment object.
			/// </summary>
			public LineType.Segment Segment { get; } = new LineType.Segment();
		}

		public CadLineTypeTemplate(LineType lineType) : base(lineType)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			foreach (SegmentTemplate segment in this.SegmentTemplates)
			{
				this.CadObject.Segments.Add(segment.Segment);
			}
		}
	}
}
