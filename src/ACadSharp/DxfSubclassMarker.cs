/*
 * Holds the group 100 markers that the SubclassMarker overrides and DxfSubClass attributes return,
 * telling apart classes that share one DXF name, such as the polylines, vertices and dimensions.
 */
namespace ACadSharp
{
	/// <summary>
	/// DXF subclass markers (group 100) of entities, table entries and objects.
	/// </summary>
	public static class DxfSubclassMarker
	{
		/// <summary>
		/// Seqend returns this marker as its own.
		/// </summary>
		public const string Entity = "AcDbEntity";
		public const string Line = "AcDbLine";
		public const string Point = "AcDbPoint";
		public const string Circle = "AcDbCircle";
		public const string Arc = "AcDbArc";
		public const string Shape = "AcDbShape";
		public const string Text = "AcDbText";
		public const string MText = "AcDbMText";
		/// <summary>
		/// Marker of SOLID entities.
		/// </summary>
		public const string Trace = "AcDbTrace";
		public const string Face3d = "AcDbFace";
		/// <summary>
		/// Marker of INSERT entities.
		/// </summary>
		public const string BlockReference = "AcDbBlockReference";
		public const string Attribute = "AcDbAttribute";
		public const string AttributeDefinition = "AcDbAttributeDefinition";
		/// <summary>
		/// Marker of Polyline2D; Polyline3D and the two mesh kinds use the markers that follow.
		/// </summary>
		public const string Polyline = "AcDb2dPolyline";
		public const string Polyline3d = "AcDb3dPolyline";
		public const string PolyfaceMesh = "AcDbPolyFaceMesh";
		public const string PolygonMesh = "AcDbPolygonMesh";
		/// <summary>
		/// Shared vertex marker; the four markers after it name each vertex kind.
		/// </summary>
		public const string Vertex = "AcDbVertex";
		public const string Vertex2D = "AcDb2dVertex";
		public const string Vertex3D = "AcDb3dPolylineVertex";
		public const string PolyfaceMeshVertex = "AcDbPolyFaceMeshVertex";
		public const string PolygonMeshVertex = "AcDbPolygonMeshVertex";
		public const string PolyfaceMeshFace = "AcDbFaceRecord";
		/// <summary>
		/// Returned by the Dimension base; each dimension class overrides it with one of the
		/// markers below.
		/// </summary>
		public const string Dimension = "AcDbDimension";
		public const string AlignedDimension = "AcDbAlignedDimension";
		/// <summary>
		/// DimensionLinear returns this one, although it derives from DimensionAligned.
		/// </summary>
		public const string LinearDimension = "AcDbRotatedDimension";
		public const string Angular2LineDimension = "AcDb2LineAngularDimension";
		public const string Angular3PointDimension = "AcDb3PointAngularDimension";
		public const string DiametricDimension = "AcDbDiametricDimension";
		public const string RadialDimension = "AcDbRadialDimension";
		public const string OrdinateDimension = "AcDbOrdinateDimension";
		public const string Viewport = "AcDbViewport";
		/// <summary>
		/// Returned by Block and BlockEnd, the entities that open and close a block record's
		/// entities.
		/// </summary>
		public const string BlockBegin = "AcDbBlockBegin";
		public const string BlockEnd = "AcDbBlockEnd";

		/// <summary>
		/// SymbolTable marks a table, SymbolTableRecord any of its entries; each marker below it
		/// names one entry kind.
		/// </summary>
		public const string SymbolTable = "AcDbSymbolTable";
		public const string SymbolTableRecord = "AcDbSymbolTableRecord";
		public const string Layer = "AcDbLayerTableRecord";
		public const string Linetype = "AcDbLinetypeTableRecord";
		public const string TextStyle = "AcDbTextStyleTableRecord";
		public const string UCS = "AcDbUCSTableRecord";
		public const string View = "AcDbViewTableRecord";
		public const string VPort = "AcDbViewportTableRecord";
		public const string ApplicationId = "AcDbRegAppTableRecord";
		public const string DimensionStyle = "AcDbDimStyleTableRecord";
		public const string BlockRecord = "AcDbBlockTableRecord";

		public const string Dictionary = "AcDbDictionary";

		public const string Sun = "AcDbSun";
	}
}
