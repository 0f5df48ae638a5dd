using System;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Vertex flags (group 70).
	/// </summary>
	[Flags]
	public enum VertexFlags : short
	{
		PolygonMesh3D = 64,
		PolyFaceMeshVertex = 128,
	}
}
