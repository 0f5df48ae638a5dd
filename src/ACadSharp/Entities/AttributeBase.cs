namespace ACadSharp.Entities
{
	/// <summary>
	/// Text shared by attributes and attribute definitions.
	/// </summary>
	public abstract class AttributeBase : TextEntity
	{
		public string Tag { get; set; }

		public AttributeFlags Flags { get; set; }
	}
}
