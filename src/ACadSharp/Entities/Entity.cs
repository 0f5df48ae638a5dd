using ACadSharp.Tables;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Base of every drawn object.
	/// </summary>
	public abstract class Entity : CadObject
	{
		public Layer Layer { get; set; }

		public Color Color { get; set; } = Color.ByLayer;

		public LineType LineType { get; set; }

		public Transparency Transparency { get; set; } = Transparency.ByLayer;
	}
}
