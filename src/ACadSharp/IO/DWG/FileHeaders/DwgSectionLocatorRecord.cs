namespace ACadSharp.IO.DWG.FileHeaders
{
	/// <summary>
	/// Where a section of the file starts and how many bytes it holds; a start of 0 marks an
	/// absent section.
	/// </summary>
	internal class DwgSectionLocatorRecord
	{
		public long Seeker { get; set; }

		public long Size { get; set; }
	}
}
