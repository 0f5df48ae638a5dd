/*
 * Fills a table after the common build by adding each entry handle's object in list order.
 */
using ACadSharp.Tables;
using ACadSharp.Tables.Collections;
using System.Collections.Generic;

namespace ACadSharp.IO.Templates
{
	internal class CadTableTemplate<T> : CadTemplate<Table<T>> where T : TableEntry
	{
		public List<ulong> EntryHandles { get; } = new List<ulong>();

		public CadTableTemplate(Table<T> table) : base(table)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			foreach (ulong handle in this.EntryHandles)
			{
				this.addEntry(builder, handle);
			}
		}

		/// <summary>
		/// Add makes the table the entry's owner. A handle that does not resolve to a T is reported
		/// as a warning and skipped.
		/// </summary>
		protected void addEntry(CadDocumentBuilder builder, ulong? handle)
		{
			if (builder.TryGetCadObject(handle, out T entry))
			{
				this.CadObject.Add(entry);
			}
			else
			{
				builder.Notify($"Entry {handle:X} of the table {this.CadObject.ObjectName} not found", NotificationType.Warning);
			}
		}
	}
}
