using ACadSharp.XData;

namespace ACadSharp
{
	/// <summary>
	/// Base of every object a drawing holds: tables, table entries, entities and objects.
	/// </summary>
	public abstract class CadObject
	{
		/// <summary>
		/// Unique within the document; 0 until the object is given one.
		/// </summary>
		public ulong Handle { get; set; }

		public CadObject Owner { get; internal set; }

		public CadDocument Document { get; internal set; }

		/// <summary>
		/// Extended data, keyed by the application that wrote it.
		/// </summary>
		public ExtendedDataDictionary ExtendedData { get; } = new ExtendedDataDictionary();

		public virtual ObjectType ObjectType => ObjectType.UNLISTED;

		/// <summary>
		/// The DXF name of the object, such as LINE.
		/// </summary>
		public abstract string ObjectName { get; }

		/// <summary>
		/// The DXF subclass marker of the object's own class.
		/// </summary>
		public virtual string SubclassMarker => null;
	}
}
