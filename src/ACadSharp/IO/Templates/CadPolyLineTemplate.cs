using ACadSharp.Entities;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// A polyline of any kind; the objects it owns are its vertices, and for a polyface mesh its
	/// face records too.
	/// </summary>
	internal class CadPolyLineTemplate : CadEntityTemplate, ICadOwnerTemplate
	{
		public ulong? SeqendHandle { get; set; }

		public List<ulong> OwnedObjectsHandlers { get; } = new List<ulong>();

		public CadPolyLineTemplate(IPolyline polyline) : base((Entity)polyline)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			switch (this.CadObject)
			{
				case Polyline<VertexFaceMesh> polyfaceMesh:
					this.buildPolyline(builder, polyfaceMesh);
					break;
				case Polyline<PolygonMeshVertex> polygonMesh:
					this.buildPolyline(builder, polygonMesh);
					break;
				case Polyline<Vertex3D> polyline3d:
					this.buildPolyline(builder, polyline3d);
					break;
				case Polyline<Vertex2D> polyline2d:
					this.buildPolyline(builder, polyline2d);
					break;
			}
		}

		/// <summary>
		/// The reader makes each vertex of the type its polyline holds, so a vertex that is not a
		/// T is a face record of a polyface mesh.
		/// </summary>
		private void buildPolyline<T>(CadDocumentBuilder builder, Polyline<T> polyline) where T : Entity, IVertex
		{
			foreach (ulong handle in this.OwnedObjectsHandlers)
			{
				if (builder.TryGetCadObject(handle, out T vertex))
				{
					polyline.Vertices.Add(vertex);
				}
				else if (polyline is PolyfaceMesh mesh && builder.TryGetCadObject(handle, out VertexFaceRecord face))
				{
					mesh.Faces.Add(face);
				}
			}

			if (builder.TryGetCadObject(this.SeqendHandle, out Seqend seqend))
			{
				polyline.Seqend = seqend;
				seqend.Owner = polyline;
			}
		}
	}
}
