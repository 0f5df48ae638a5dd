using ACadSharp.Entities;
using ACadSharp.Header;
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using System.Collections.Generic;

namespace ACadSharp
{
	/// <summary>
	/// A drawing: its header, tables and the objects they hold, each registered by handle.
	/// </summary>
	public class CadDocument
	{
		public CadHeader Header { get; } = new CadHeader();

		public CadSummaryInfo SummaryInfo { get; } = new CadSummaryInfo();

		public AppIdsTable AppIds { get; internal set; } = new AppIdsTable();

		public BlockRecordsTable BlockRecords { get; internal set; } = new BlockRecordsTable();

		public DimensionStylesTable DimensionStyles { get; internal set; } = new DimensionStylesTable();

		public LayersTable Layers { get; internal set; } = new LayersTable();

		public LineTypesTable LineTypes { get; internal set; } = new LineTypesTable();

		public TextStylesTable TextStyles { get; internal set; } = new TextStylesTable();

		public UCSTable UCSs { get; internal set; } = new UCSTable();

		public ViewsTable Views { get; internal set; } = new ViewsTable();

		public VPortsTable VPorts { get; internal set; } = new VPortsTable();

		public BlockRecord ModelSpace { get { return this.getBlockRecord(BlockRecord.ModelSpaceName); } }

		public BlockRecord PaperSpace { get { return this.getBlockRecord(BlockRecord.PaperSpaceName); } }

		/// <summary>
		/// The entities of model space.
		/// </summary>
		public CadObjectCollection<Entity> Entities { get { return this.ModelSpace.Entities; } }

		/// <summary>
		/// One above the highest handle in the document, the next one to hand out.
		/// </summary>
		public ulong HandleSeed { get; private set; } = 1;

		private readonly Dictionary<ulong, CadObject> _cadObjects = new Dictionary<ulong, CadObject>();

		/// <summary>
		/// Registers the object under its handle, giving it the next free handle when it has none.
		/// </summary>
		public void AddCadObject(CadObject cadObject)
		{
			if (cadObject.Handle == 0 || this._cadObjects.ContainsKey(cadObject.Handle) && this._cadObjects[cadObject.Handle] != cadObject)
			{
				cadObject.Handle = this.HandleSeed;
			}

			cadObject.Document = this;
			this._cadObjects[cadObject.Handle] = cadObject;

			if (cadObject.Handle >= this.HandleSeed)
			{
				this.HandleSeed = cadObject.Handle + 1;
			}
		}

		public bool TryGetCadObject<T>(ulong handle, out T cadObject) where T : CadObject
		{
			cadObject = null;
			if (this._cadObjects.TryGetValue(handle, out CadObject value) && value is T t)
			{
				cadObject = t;
			}

			return cadObject != null;
		}

		private BlockRecord getBlockRecord(string name)
		{
			this.BlockRecords.TryGetValue(name, out BlockRecord record);
			return record;
		}
	}
}
