/*
 * Resolves an entity's layer and line type handles after the extended data step. When a handle
 * cannot be resolved, it falls back to a named entry taken or created through the builder.
 */
using ACadSharp.Entities;
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadEntityTemplate : CadTemplate<Entity>
	{
		public ulong? LayerHandle { get; set; }

		public ulong? LineTypeHandle { get; set; }

		/// <summary>
		/// Used when LineTypeHandle names no entry: 1 for ByBlock, otherwise ByLayer.
		/// </summary>
		public byte LtypeFlags { get; set; }

		public CadEntityTemplate(Entity entity) : base(entity)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			if (builder.TryGetCadObject(this.LayerHandle, out Layer layer))
			{
				this.CadObject.Layer = layer;
			}
			else
			{
				// An unresolved layer falls back to the entry named "0".
				this.CadObject.Layer = builder.GetOrCreateEntry(builder.DocumentToBuild.Layers, "0");
			}

			if (builder.TryGetCadObject(this.LineTypeHandle, out LineType lineType))
			{
				this.CadObject.LineType = lineType;
			}
			else
			{
				// For example, an LtypeFlags value of 1 picks ByBlock, while 0, 2 or any other
				// value picks ByLayer.
				this.CadObject.LineType = builder.GetOrCreateEntry(builder.DocumentToBuild.LineTypes, this.LtypeFlags == 1 ? CadDocumentBuilder.ByBlockName : CadDocumentBuilder.ByLayerName);
			}
		}
	}
}
