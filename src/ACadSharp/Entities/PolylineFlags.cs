using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Polyline flags (group 70).
	/// </summary>
	[Flags]
	public enum PolylineFlags : short
	{
		Polyline3D = 8,
		PolygonMesh = 16,
		PolyfaceMesh = 64,
	}
}
