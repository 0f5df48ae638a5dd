namespace ACadSharp.Entities
{
	/// <summary>
	/// Any POLYLINE, whatever its vertex type.
	/// </summary>
	public interface IPolyline
	{
	}
}
