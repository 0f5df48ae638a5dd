using ACadSharp.Entities;
using ACadSharp.IO.Templates;
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using System;
using System.Collections.Generic;

namespace ACadSharp.IO
{
	/// <summary>
	/// Collects the templates a reader makes, keyed by the handles of their objects, and builds
	/// the document from them once everything is read.
	/// </summary>
	internal abstract class CadDocumentBuilder
	{
		public const string ByLayerName = "ByLayer";

		public const string ByBlockName = "ByBlock";

		public const string ContinuousName = "Continuous";

		public CadDocument DocumentToBuild { get; }

		public event NotificationEventHandler OnNotification;

		/// <summary>
		/// The tables a reader made; BuildDocument sets those that are not null on the document.
		/// </summary>
		public AppIdsTable AppIds { get; set; }

		public BlockRecordsTable BlockRecords { get; set; }

		public DimensionStylesTable DimensionStyles { get; set; }

		public LayersTable Layers { get; set; }

		public LineTypesTable LineTypesTable { get; set; }

		public TextStylesTable TextStyles { get; set; }

		public UCSTable UCSs { get; set; }

		public ViewsTable Views { get; set; }

		public VPortsTable VPorts { get; set; }

		private readonly Dictionary<ulong, CadTemplate> _templates = new Dictionary<ulong, CadTemplate>();

		protected CadDocumentBuilder(CadDocument document)
		{
			this.DocumentToBuild = document;
		}

		public void Notify(string message, NotificationType type, Exception ex = null)
		{
			this.OnNotification?.Invoke(this, new NotificationEventArgs(message, type, ex));
		}

		/// <summary>
		/// A template whose handle is already taken is dropped with a warning.
		/// </summary>
		public void AddTemplate(CadTemplate template)
		{
			if (!this._templates.TryAdd(template.CadObject.Handle, template))
			{
				this.Notify($"Repeated handle {template.CadObject.Handle:X}, the {template.CadObject.ObjectName} is dropped", NotificationType.Warning);
			}
		}

		/// <summary>
		/// Finds the object of a template, or else one the document holds; false when the handle
		/// is null, unknown or of another type.
		/// </summary>
		public bool TryGetCadObject<T>(ulong? handle, out T value) where T : CadObject
		{
			value = null;

			if (!handle.HasValue)
				return false;

			if (this._templates.TryGetValue(handle.Value, out CadTemplate template))
			{
				value = template.CadObject as T;
				return value != null;
			}

			return this.DocumentToBuild.TryGetCadObject(handle.Value, out value);
		}

		public bool TryGetObjectTemplate<T>(ulong? handle, out T template) where T : CadTemplate
		{
			template = null;

			if (handle.HasValue && this._templates.TryGetValue(handle.Value, out CadTemplate value))
			{
				template = value as T;
			}

			return template != null;
		}

		/// <summary>
		/// Finds the entry by name, or adds a new one to the table, registered at the end of the
		/// build.
		/// </summary>
		public T GetOrCreateEntry<T>(Table<T> table, string name) where T : TableEntry, new()
		{
			if (!table.TryGetValue(name, out T entry))
			{
				entry = new T();
				entry.Name = name;
				table.Add(entry);
			}

			return entry;
		}

		/// <summary>
		/// Builds the tables first, so names can be looked up in them while the entries and
		/// entities are built, then registers every object with the document. Objects made here
		/// are registered last, so the handles given to them are above all those read.
		/// </summary>
		public virtual void BuildDocument()
		{
			CadDocument document = this.DocumentToBuild;
			document.AppIds = this.AppIds ?? document.AppIds;
			document.BlockRecords = this.BlockRecords ?? document.BlockRecords;
			document.DimensionStyles = this.DimensionStyles ?? document.DimensionStyles;
			document.Layers = this.Layers ?? document.Layers;
			document.LineTypes = this.LineTypesTable ?? document.LineTypes;
			document.TextStyles = this.TextStyles ?? document.TextStyles;
			document.UCSs = this.UCSs ?? document.UCSs;
			document.Views = this.Views ?? document.Views;
			document.VPorts = this.VPorts ?? document.VPorts;

			List<CadTemplate> templates = new List<CadTemplate>();
			foreach (CadTemplate template in this._templates.Values)
			{
				if (template.CadObject is TableEntry || template.CadObject is Entity)
				{
					templates.Add(template);
					continue;
				}

				this.build(template);
			}

			// Pre-R13 drawings have no entries for these line types, which entities and the header
			// name.
			this.GetOrCreateEntry(document.LineTypes, ByBlockName);
			this.GetOrCreateEntry(document.LineTypes, ByLayerName);

			foreach (CadTemplate template in templates)
			{
				this.build(template);
			}

			foreach (BlockRecord record in document.BlockRecords)
			{
				this.registerBlockEntity(record.BlockEntity);
				this.registerBlockEntity(record.BlockEnd);
			}

			IEnumerable<TableEntry>[] tables = { document.AppIds, document.BlockRecords, document.DimensionStyles, document.Layers, document.LineTypes, document.TextStyles, document.UCSs, document.Views, document.VPorts };
			foreach (IEnumerable<TableEntry> table in tables)
			{
				this.register((CadObject)table);
				foreach (TableEntry entry in table)
				{
					this.register(entry);
				}
			}
		}

		private void build(CadTemplate template)
		{
			template.Build(this);
			this.DocumentToBuild.AddCadObject(template.CadObject);
		}

		/// <summary>
		/// The BLOCK and ENDBLK of a record the file gave none, such as model space, are put on
		/// layer 0.
		/// </summary>
		private void registerBlockEntity(Entity entity)
		{
			if (entity.Document != null)
				return;

			entity.Layer = this.GetOrCreateEntry(this.DocumentToBuild.Layers, "0");
			entity.LineType = this.GetOrCreateEntry(this.DocumentToBuild.LineTypes, ByLayerName);
			this.DocumentToBuild.AddCadObject(entity);
		}

		private void register(CadObject cadObject)
		{
			if (cadObject.Document == null)
			{
				this.DocumentToBuild.AddCadObject(cadObject);
			}
		}
	}
}
