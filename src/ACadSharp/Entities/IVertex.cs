namespace ACadSharp.Entities
{
	/// <summary>
	/// Any VERTEX a polyline can hold.
	/// </summary>
	public interface IVertex
	{
	}
}
