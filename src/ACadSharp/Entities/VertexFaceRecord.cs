using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A face of a polyface mesh: 1-based indexes of its vertices, negative for an invisible edge.
	/// </summary>
	[DxfName(DxfFileToken.EntityVertex)]
	[DxfSubClass(DxfSubclassMarker.PolyfaceMeshFace)]
	public class VertexFaceRecord : Vertex
	{
		public override string SubclassMarker => DxfSubclassMarker.PolyfaceMeshFace;

		public short Index1 { get; set; }

		public short Index2 { get; set; }

		public short Index3 { get; set; }

		public short Index4 { get; set; }
	}
}
