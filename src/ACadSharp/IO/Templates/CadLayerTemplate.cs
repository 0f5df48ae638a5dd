using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadLayerTemplate : CadTableEntryTemplate<Layer>
	{
		public ulong? LineTypeHandle { get; set; }

		/// <summary>
		/// The line type looked up by name when LineTypeHandle names no entry.
		/// </summary>
		public string LineTypeName { get; set; }

		public CadLayerTemplate(Layer layer) : base(layer)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			if (builder.TryGetCadObject(this.LineTypeHandle, out LineType lineType))
			{
				this.CadObject.LineType = lineType;
			}
			else
			{
				this.CadObject.LineType = builder.GetOrCreateEntry(builder.DocumentToBuild.LineTypes, this.LineTypeName ?? CadDocumentBuilder.ContinuousName);
			}
		}
	}
}
