namespace ACadSharp.Tables
{
	/// <summary>
	/// A named entry of a table, such as a layer.
	/// </summary>
	public abstract class TableEntry : CadObject
	{
		public string Name { get; set; }

		public StandardFlags Flags { get; set; }
	}
}
