namespace ACadSharp.IO
{
	public class DwgReaderConfiguration
	{
		/// <summary>
		/// When true, a record that cannot be read is reported and skipped instead of ending the
		/// read with its exception.
		/// </summary>
		public bool Failsafe { get; set; } = true;

		/// <summary>
		/// When true, the CRC that ends each entity and table entry of R11 and later drawings is
		/// checked, and a mismatch is reported as a warning.
		/// </summary>
		public bool CrcCheck { get; set; }
	}
}
