/*
 * Extends the shared builder for DWG input. Before the base build it swaps the BLOCK and ENDBLK
 * objects the reader made for the ones each block record owns. After the build it turns the
 * header's handles for the current layer, line type, text style and UCSs into names on the header.
 */
using ACadSharp.Entities;
using ACadSharp.Header;
using ACadSharp.IO.Templates;
using ACadSharp.Tables;
using System.Collections.Generic;

namespace ACadSharp.IO.DWG
{
	internal class DwgDocumentBuilder : CadDocumentBuilder
	{
		public DwgReaderConfiguration Configuration { get; }

		/// <summary>
		/// Starts empty, so any handle the reader never sets reads as null, and the lookups below
		/// then leave the header defaults.
		/// </summary>
		public DwgHeaderHandlesCollection HeaderHandles { get; set; } = new DwgHeaderHandlesCollection();

		/// <summary>
		/// Filled by the reader; BuildDocument walks this list to swap the block entities.
		/// </summary>
		public List<CadBlockRecordTemplate> BlockRecordTemplates { get; } = new List<CadBlockRecordTemplate>();

		public DwgDocumentBuilder(CadDocument document, DwgReaderConfiguration configuration) : base(document)
		{
			this.Configuration = configuration;
		}

		public override void BuildDocument()
		{
			// The reader gives BLOCK and ENDBLK objects of their own; each record's own ones take
			// their place, with their handles and colors.
			foreach (CadBlockRecordTemplate template in this.BlockRecordTemplates)
			{
				this.replaceEntity(template.BeginBlockHandle, template.CadObject.BlockEntity);
				this.replaceEntity(template.EndBlockHandle, template.CadObject.BlockEnd);
			}

			// The swap has to come first: the base build calls Build on each template and adds its
			// CadObject to the document, so an object swapped in afterwards would never be
			// registered.
			base.BuildDocument();

			CadHeader header = this.DocumentToBuild.Header;

			// This runs after the base build because TryGetCadObject also searches the document; a
			// null, unknown or wrongly typed handle returns false and the header keeps its default
			// name, e.g. "0" for the layer.
			if (this.TryGetCadObject(this.HeaderHandles.CLAYER, out Layer layer))
			{
				header.CurrentLayerName = layer.Name;
			}

			if (this.TryGetCadObject(this.HeaderHandles.CELTYPE, out LineType lineType))
			{
				header.CurrentLineTypeName = lineType.Name;
			}

			if (this.TryGetCadObject(this.HeaderHandles.TEXTSTYLE, out TextStyle textStyle))
			{
				header.CurrentTextStyleName = textStyle.Name;
			}

			if (this.TryGetCadObject(this.HeaderHandles.UCSNAME_MSPACE, out UCS modelSpaceUcs))
			{
				header.ModelSpaceUcsName = modelSpaceUcs.Name;
			}

			if (this.TryGetCadObject(this.HeaderHandles.UCSNAME_PSPACE, out UCS paperSpaceUcs))
			{
				header.PaperSpaceUcsName = paperSpaceUcs.Name;
			}
		}

		/// <summary>
		/// Does nothing when the handle is null or its template is missing or not an entity
		/// template; the record then keeps its own entity, which the base build registers on layer
		/// 0 if it is not yet in a document.
		/// </summary>
		private void replaceEntity(ulong? handle, Entity entity)
		{
			if (this.TryGetObjectTemplate(handle, out CadEntityTemplate template))
			{
				// Taking over the reader's handle lets references to that handle reach the
				// record's entity, and pointing the template at the entity makes the base build
				// run Build on it and register it instead of the reader's copy.
				entity.Handle = template.CadObject.Handle;
				entity.Color = template.CadObject.Color;
				template.CadObject = entity;
			}
		}
	}
}
