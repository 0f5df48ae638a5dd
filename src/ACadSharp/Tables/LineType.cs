using System.Collections.Generic;
using ACadSharp.Attributes;

namespace ACadSharp.Tables
{
	[DxfName(DxfFileToken.TableLinetype)]
	[DxfSubClass(DxfSubclassMarker.Linetype)]
	public class LineType : TableEntry
	{
		public override string ObjectName => DxfFileToken.TableLinetype;

		public override string SubclassMarker => DxfSubclassMarker.Linetype;

		public string Description { get; set; }

		public char Alignment { get; set; } = 'A';

		public List<Segment> Segments { get; } = new List<Segment>();

		/// <summary>
		/// One dash of the pattern: a positive length draws, a negative one leaves a gap.
		/// </summary>
		public class Segment
		{
			public double Length { get; set; }
		}
	}
}
