using System.Collections;
using System.Collections.Generic;

namespace ACadSharp
{
	/// <summary>
	/// Objects owned by another object, such as the entities of a block; adding one sets its owner.
	/// </summary>
	public class CadObjectCollection<T> : IEnumerable<T> where T : CadObject
	{
		private readonly CadObject _owner;

		private readonly List<T> _items = new List<T>();

		public int Count { get { return this._items.Count; } }

		public CadObjectCollection(CadObject owner)
		{
			this._owner = owner;
		}

		public void Add(T item)
		{
			item.Owner = this._owner;
			this._items.Add(item);
		}

		public bool Remove(T item)
		{
			if (!this._items.Remove(item))
				return false;

			item.Owner = null;
			return true;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this._items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
