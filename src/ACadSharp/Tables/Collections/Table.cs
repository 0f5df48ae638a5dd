using System;
using System.Collections;
using System.Collections.Generic;

namespace ACadSharp.Tables.Collections
{
	/// <summary>
	/// The entries of one table. Names are looked up as they stand now, without regard to case,
	/// so a renamed entry is found by its new name.
	/// </summary>
	public abstract class Table<T> : CadObject, IEnumerable<T> where T : TableEntry
	{
		private readonly List<T> _entries = new List<T>();

		public int Count { get { return this._entries.Count; } }

		public void Add(T entry)
		{
			entry.Owner = this;
			this._entries.Add(entry);
		}

		public bool Contains(string name)
		{
			return this.TryGetValue(name, out _);
		}

		public bool TryGetValue(string name, out T entry)
		{
			entry = this._entries.Find(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
			return entry != null;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this._entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
