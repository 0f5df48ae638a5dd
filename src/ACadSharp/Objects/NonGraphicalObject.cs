namespace ACadSharp.Objects
{
	/// <summary>
	/// Base of the objects that are not drawn, such as the sun settings.
	/// </summary>
	public abstract class NonGraphicalObject : CadObject
	{
		protected NonGraphicalObject()
		{
		}
	}
}
