/*
 * Polygon mesh with M and N vertex counts and a smoothing density for each; it keeps the POLYLINE
 * name.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	[DxfName(DxfFileToken.EntityPolyline)]
	[DxfSubClass(DxfSubclassMarker.PolygonMesh)]
	public class PolygonMesh : Polyline<PolygonMeshVertex>
	{
		public override string SubclassMarker => DxfSubclassMarker.PolygonMesh;

		public short MVertexCount { get; set; }

		public short NVertexCount { get; set; }

		public short MSmoothSurfaceDensity { get; set; }

		public short NSmoothSurfaceDensity { get; set; }
	}
}
