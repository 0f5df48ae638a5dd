namespace ACadSharp
{
	/// <summary>
	/// The transparency of an entity in percent (0 to 90), or ByLayer (-1) or ByBlock (100).
	/// </summary>
	public struct Transparency
	{
		public static Transparency ByLayer { get { return new Transparency(-1); } }

		public static Transparency ByBlock { get { return new Transparency(100); } }

		public bool IsByLayer { get { return this.Value == -1; } }

		public bool IsByBlock { get { return this.Value == 100; } }

		public short Value { get; }

		public Transparency(short value)
		{
			this.Value = value;
		}
	}
}
