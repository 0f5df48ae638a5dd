using System.Collections.Generic;

namespace ACadSharp.XData
{
	/// <summary>
	/// The extended data records of one application, in file order.
	/// </summary>
	public class ExtendedData
	{
		public List<ExtendedDataRecord> Records { get; }

		public ExtendedData(IEnumerable<ExtendedDataRecord> records)
		{
			this.Records = new List<ExtendedDataRecord>(records);
		}
	}
}
