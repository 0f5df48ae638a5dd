/*
 * Holds the DXF type names that the ObjectName overrides and DxfName attributes return, so
 * entities, block markers, table entries and objects all share one spelling.
 */
namespace ACadSharp
{
	/// <summary>
	/// DXF names of entities, tables and objects.
	/// </summary>
	public static class DxfFileToken
	{
		public const string EntityLine = "LINE";
		public const string EntityPoint = "POINT";
		public const string EntityCircle = "CIRCLE";
		public const string EntityArc = "ARC";
		public const string EntityShape = "SHAPE";
		public const string EntityText = "TEXT";
		public const string EntityMText = "MTEXT";
		public const string EntitySolid = "SOLID";
		public const string EntityFace3D = "3DFACE";
		public const string EntityInsert = "INSERT";
		public const string EntityAttribute = "ATTRIB";
		public const string EntityAttributeDefinition = "ATTDEF";
		public const string EntitySequenceEnd = "SEQEND";
		/// <summary>
		/// One name for 2D, 3D and mesh polylines; their subclass markers tell them apart.
		/// </summary>
		public const string EntityPolyline = "POLYLINE";
		public const string EntityVertex = "VERTEX";
		/// <summary>
		/// Every dimension class returns this name, so only its subclass marker shows the kind.
		/// </summary>
		public const string EntityDimension = "DIMENSION";
		public const string EntityViewport = "VIEWPORT";

		public const string Block = "BLOCK";
		public const string EndBlock = "ENDBLK";

		/// <summary>
		/// Names of the table entries, one for each table the document holds.
		/// </summary>
		public const string TableAppId = "APPID";
		public const string TableBlockRecord = "BLOCK_RECORD";
		public const string TableDimstyle = "DIMSTYLE";
		public const string TableLayer = "LAYER";
		public const string TableLinetype = "LTYPE";
		public const string TableStyle = "STYLE";
		public const string TableUcs = "UCS";
		public const string TableView = "VIEW";
		public const string TableVport = "VPORT";

		public const string ObjectSun = "SUN";
	}
}
