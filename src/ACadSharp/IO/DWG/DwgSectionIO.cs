namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// Base of the readers of one part of a drawing, for one version.
	/// </summary>
	internal abstract class DwgSectionIO
	{
		public abstract string SectionName { get; }

		protected readonly ACadVersion _version;

		/// <summary>
		/// True for R11 and later (AC1009), whose records carry more fields.
		/// </summary>
		protected bool R11Plus { get { return this._version >= ACadVersion.AC1009; } }

		protected DwgSectionIO(ACadVersion version)
		{
			this._version = version;
		}
	}
}
