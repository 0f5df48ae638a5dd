/*
 * Stores header handles in one dictionary keyed by variable name, reachable both through the typed
 * properties and through GetHandle and SetHandle by string, so both routes share the same entries.
 */
using System.Collections.Generic;

namespace ACadSharp.IO.DWG
{
	/// <summary>
	/// Handles the header variables refer to, named like the variables.
	/// </summary>
	internal class DwgHeaderHandlesCollection
	{
		/// <summary>
		/// Each property uses its own name as the key through nameof, so renaming a property
		/// changes the key that GetHandle and SetHandle callers must pass.
		/// </summary>
		public ulong? CLAYER { get { return this.GetHandle(nameof(this.CLAYER)); } set { this._handles[nameof(this.CLAYER)] = value; } }

		public ulong? CELTYPE { get { return this.GetHandle(nameof(this.CELTYPE)); } set { this._handles[nameof(this.CELTYPE)] = value; } }

		public ulong? TEXTSTYLE { get { return this.GetHandle(nameof(this.TEXTSTYLE)); } set { this._handles[nameof(this.TEXTSTYLE)] = value; } }

		public ulong? UCSNAME_MSPACE { get { return this.GetHandle(nameof(this.UCSNAME_MSPACE)); } set { this._handles[nameof(this.UCSNAME_MSPACE)] = value; } }

		public ulong? UCSNAME_PSPACE { get { return this.GetHandle(nameof(this.UCSNAME_PSPACE)); } set { this._handles[nameof(this.UCSNAME_PSPACE)] = value; } }

		public ulong? MODEL_SPACE { get { return this.GetHandle(nameof(this.MODEL_SPACE)); } set { this._handles[nameof(this.MODEL_SPACE)] = value; } }

		public ulong? PAPER_SPACE { get { return this.GetHandle(nameof(this.PAPER_SPACE)); } set { this._handles[nameof(this.PAPER_SPACE)] = value; } }

		private readonly Dictionary<string, ulong?> _handles = new Dictionary<string, ulong?>();

		/// <summary>
		/// The handle of the property with this name, null when it has none.
		/// </summary>
		public ulong? GetHandle(string name)
		{
			// On a miss, TryGetValue leaves handle at null, so an unset name and a name stored as
			// null read alike.
			this._handles.TryGetValue(name, out ulong? handle);
			return handle;
		}

		/// <summary>
		/// Overwrites any earlier value for the name; a name that matches no property is kept but
		/// can only be read back through GetHandle.
		/// </summary>
		public void SetHandle(string name, ulong value)
		{
			this._handles[name] = value;
		}
	}
}
