using ACadSharp.Tables;
using ACadSharp.XData;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	/// <summary>
	/// An object as a reader made it, with the handles it refers to; the builder resolves them
	/// once everything is read.
	/// </summary>
	internal abstract class CadTemplate
	{
		public CadObject CadObject { get; set; }

		public ulong? OwnerHandle { get; set; }

		/// <summary>
		/// Extended data records keyed by the handle of their application.
		/// </summary>
		public Dictionary<ulong, List<ExtendedDataRecord>> EDataTemplate { get; } = new Dictionary<ulong, List<ExtendedDataRecord>>();

		protected CadTemplate(CadObject cadObject)
		{
			this.CadObject = cadObject;
		}

		public void Build(CadDocumentBuilder builder)
		{
			this.build(builder);
		}

		protected virtual void build(CadDocumentBuilder builder)
		{
			foreach (KeyValuePair<ulong, List<ExtendedDataRecord>> item in this.EDataTemplate)
			{
				if (builder.TryGetCadObject(item.Key, out AppId appId) && !this.CadObject.ExtendedData.ContainsKey(appId))
				{
					this.CadObject.ExtendedData.Add(appId, new ExtendedData(item.Value));
				}
				else
				{
					builder.Notify($"Extended data of the {this.CadObject.ObjectName} {this.CadObject.Handle:X} dropped: no application {item.Key:X}", NotificationType.Warning);
				}
			}
		}
	}
}
