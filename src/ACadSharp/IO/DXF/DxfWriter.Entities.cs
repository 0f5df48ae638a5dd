/*
 * Writes the entities of the document and the groups they share, and walks the entities that a
 * SEQEND ends. The handle pass calls registerEntity, and the section writers call writeEntity.
 * Both go through children and seqend, so the same entities are visited in the same order, and a
 * SEQEND made for the first pass is found again in the second. writeEntity puts out the common
 * groups, then the groups of the entity's type, then its extended data. Last come its children,
 * each owned by the entity itself, and then its SEQEND. Subclass markers go through marker, which
 * writes nothing before AC1012.
 */
using ACadSharp.Blocks;
using ACadSharp.Entities;
using ACadSharp.Tables;
using ACadSharp.XData;
using CSMath;
using System.Collections.Generic;
using System.Linq;

namespace ACadSharp.IO
{
	public partial class DxfWriter
	{
		/// <summary>
		/// The SEQEND of each polyline or insert that has none, made here so it can be written.
		/// </summary>
		private readonly Dictionary<Entity, Seqend> _seqends = new Dictionary<Entity, Seqend>();

		/// <summary>
		/// Registers the entity, then each child, then the SEQEND, in the same order in which
		/// writeEntity later writes them.
		/// </summary>
		private void registerEntity(Entity entity)
		{
			this.register(entity);
			IEnumerable<Entity> children = this.children(entity);
			if (children != null)
			{
				foreach (Entity child in children)
				{
					this.register(child);
				}
				// This is called only when children exist, so an insert without attributes never
				// gets a SEQEND of its own.
				this.register(this.seqend(entity));
			}
		}

		/// <summary>
		/// The entities that follow an entity up to its SEQEND: the attributes of an insert, or the
		/// vertices and then the faces of a polyline. Null when no SEQEND follows.
		/// </summary>
		private IEnumerable<Entity> children(Entity entity)
		{
			switch (entity)
			{
				case Insert insert:
					// An insert with no attributes returns null. That keeps it without a 66 group
					// and without a SEQEND.
					return insert.Attributes.Count > 0 ? insert.Attributes : null;
				// Polylines and meshes never return null, even with no vertices. So their SEQEND
				// is always written, which matches the 66 group that writePolyline always puts
				// out.
				case Polyline2D polyline:
					return polyline.Vertices;
				case Polyline3D polyline:
					return polyline.Vertices;
				case PolygonMesh mesh:
					return mesh.Vertices;
				case PolyfaceMesh mesh:
					// The vertices of a polyface mesh come first and its face records after them,
					// all under one SEQEND.
					return mesh.Vertices.Cast<Entity>().Concat(mesh.Faces);
				default:
					return null;
			}
		}

		private Seqend seqend(Entity entity)
		{
			Seqend seqend = entity switch
			{
				Insert insert => insert.Seqend,
				Polyline2D polyline => polyline.Seqend,
				Polyline3D polyline => polyline.Seqend,
				PolygonMesh mesh => mesh.Seqend,
				PolyfaceMesh mesh => mesh.Seqend,
				_ => null,
			};
			// If the model holds no SEQEND, the one made during the handle pass is kept in
			// _seqends. The write pass then gets that same object and the handle it was given,
			// rather than a fresh one.
			if (seqend == null && !this._seqends.TryGetValue(entity, out seqend))
			{
				// The made SEQEND takes the layer of the entity it ends.
				seqend = new Seqend { Layer = entity.Layer };
				this._seqends.Add(entity, seqend);
			}
			return seqend;
		}

		private void writeEntity(Entity entity, CadObject owner, bool paperSpace)
		{
			this.write(0, entity.ObjectName);
			this.writeHandle(5, entity.Handle);
			if (this._r13)
			{
				// Before AC1012 there is no owner group. For a vertex, attribute or SEQEND, the
				// owner is the parent entity passed in by the recursion below.
				this.writeHandle(330, owner.Handle);
			}
			//MTEXT has no R12 form, so it keeps its subclass markers in every version
			if (this._r13 || entity is MText)
			{
				this.write(100, DxfSubclassMarker.Entity);
			}
			if (paperSpace)
			{
				this.write(67, (short)1);
			}
			// A missing layer is written as "0", and a missing line type as "BYLAYER".
			this.write(8, entity.Layer?.Name ?? "0");
			this.write(6, entity.LineType?.Name ?? "BYLAYER");
			// An indexed color always goes to 62. A true color goes to 420 only from AC1018 on, so
			// before AC1018 such an entity has no color group at all.
			if (!entity.Color.IsTrueColor)
			{
				this.write(62, entity.Color.Index);
			}
			else if (this._version >= ACadVersion.AC1018)
			{
				this.write(420, entity.Color.TrueColor);
			}
			if (!entity.Transparency.IsByLayer && this._version >= ACadVersion.AC1018)
			{
				// ByBlock is written as 0x01000000. Otherwise the transparency percent is scaled
				// to an alpha, alpha = 255 * (100 - percent) / 100 in integer arithmetic, and ORed
				// onto 0x02000000. For example, 40 percent gives 255 * 60 / 100 = 153, which is
				// 0x02000099.
				this.write(440, entity.Transparency.IsByBlock ? 0x01000000 : 0x02000000 | 255 * (100 - entity.Transparency.Value) / 100);
			}

			// The first matching case wins. So an arc reaches the Circle case, and every attribute
			// and attribute definition reaches the TextEntity case.
			switch (entity)
			{
				case Block block:
					this.marker(block.SubclassMarker);
					// A BLOCK entity is written with its block record as owner, and the name and
					// flags come from that record. Passing any other owner type throws on the
					// cast.
					this.write(2, ((BlockRecord)owner).Name ?? string.Empty);
					this.write(70, (short)((BlockRecord)owner).Flags);
					this.writeXYZ(10, block.BasePoint);
					this.write(3, ((BlockRecord)owner).Name ?? string.Empty);
					this.write(1, block.XRefPath ?? string.Empty);
					break;
				case BlockEnd blockEnd:
					this.marker(blockEnd.SubclassMarker);
					break;
				case Seqend:
					break;
				case Line line:
					this.marker(line.SubclassMarker);
					this.write(39, line.Thickness);
					this.writeXYZ(10, line.StartPoint);
					this.writeXYZ(11, line.EndPoint);
					this.writeXYZ(210, line.Normal);
					break;
				case Point point:
					this.marker(point.SubclassMarker);
					this.writeXYZ(10, point.Location);
					this.write(39, point.Thickness);
					this.writeXYZ(210, point.Normal);
					this.write(50, degrees(point.Rotation));
					break;
				case Circle circle:
					this.marker(DxfSubclassMarker.Circle);
					this.write(39, circle.Thickness);
					this.writeXYZ(10, circle.Center);
					this.write(40, circle.Radius);
					this.writeXYZ(210, circle.Normal);
					// An arc carries the circle groups and marker first, then its own marker and
					// its angles, which are stored in radians and written in degrees.
					if (circle is Arc arc)
					{
						this.marker(arc.SubclassMarker);
						this.write(50, degrees(arc.StartAngle));
						this.write(51, degrees(arc.EndAngle));
					}
					break;
				case Solid solid:
					this.marker(solid.SubclassMarker);
					this.writeXYZ(10, solid.FirstCorner);
					this.writeXYZ(11, solid.SecondCorner);
					this.writeXYZ(12, solid.ThirdCorner);
					this.writeXYZ(13, solid.FourthCorner);
					this.write(39, solid.Thickness);
					this.writeXYZ(210, solid.Normal);
					break;
				case Face3D face:
					this.marker(face.SubclassMarker);
					this.writeXYZ(10, face.FirstCorner);
					this.writeXYZ(11, face.SecondCorner);
					this.writeXYZ(12, face.ThirdCorner);
					this.writeXYZ(13, face.FourthCorner);
					this.write(70, face.Flags);
					break;
				case Shape shape:
					this.marker(shape.SubclassMarker);
					this.write(39, shape.Thickness);
					this.writeXYZ(10, shape.InsertionPoint);
					this.write(40, shape.Size);
					//the model keeps the shape's number, not its name
					this.write(2, shape.ShapeIndex.ToString());
					this.write(50, degrees(shape.Rotation));
					this.write(41, shape.RelativeXScale);
					this.write(51, degrees(shape.ObliqueAngle));
					break;
				case TextEntity text:
					this.writeText(text);
					break;
				case MText mtext:
					this.write(100, mtext.SubclassMarker);
					this.writeXYZ(10, mtext.InsertPoint);
					this.write(40, mtext.Height);
					string value = mtext.Value ?? string.Empty;
					// Text longer than 250 characters goes out in 250-character pieces under code
					// 3, and the rest goes under code 1. For example, 600 characters give two
					// code-3 groups and a code-1 group of 100. Exactly 250 characters give a
					// single code-1 group.
					for (; value.Length > 250; value = value.Substring(250))
					{
						this.write(3, value.Substring(0, 250));
					}
					this.write(1, value);
					break;
				case Insert insert:
					this.marker(insert.SubclassMarker);
					// The 66 flag is written on the same condition under which children returns
					// the attributes, so the flag and the attributes plus SEQEND that follow
					// always agree.
					if (insert.Attributes.Count > 0)
					{
						this.write(66, (short)1);
					}
					this.write(2, insert.Block?.Name ?? string.Empty);
					this.writeXYZ(10, insert.InsertPoint);
					this.write(41, insert.XScale);
					this.write(42, insert.YScale);
					this.write(43, insert.ZScale);
					this.write(50, degrees(insert.Rotation));
					this.write(70, insert.ColumnCount);
					this.write(71, insert.RowCount);
					this.write(44, insert.ColumnSpacing);
					this.write(45, insert.RowSpacing);
					this.writeXYZ(210, insert.Normal);
					break;
				case Polyline2D polyline:
					this.writePolyline(polyline, 0, 0, 0, 0);
					break;
				case Polyline3D polyline:
					this.writePolyline(polyline, 0, 0, 0, 0);
					break;
				case PolygonMesh mesh:
					this.writePolyline(mesh, mesh.MVertexCount, mesh.NVertexCount, mesh.MSmoothSurfaceDensity, mesh.NSmoothSurfaceDensity);
					break;
				case PolyfaceMesh mesh:
					// For a polyface mesh, 71 and 72 carry the counts of vertices and faces. The
					// counts are cast to short.
					this.writePolyline(mesh, (short)mesh.Vertices.Count, (short)mesh.Faces.Count, 0, 0);
					break;
				case Vertex vertex:
					// Every vertex gets the common vertex marker first, then the marker of its own
					// kind.
					this.marker(DxfSubclassMarker.Vertex);
					this.marker(vertex.SubclassMarker);
					this.writeXYZ(10, vertex.Location);
					this.write(40, vertex.StartWidth);
					this.write(41, vertex.EndWidth);
					this.write(42, vertex.Bulge);
					this.write(70, vertex.Flags);
					this.write(50, degrees(vertex.CurveTangent));
					// A face record appends its four vertex indices after the usual vertex groups.
					if (vertex is VertexFaceRecord record)
					{
						this.write(71, record.Index1);
						this.write(72, record.Index2);
						this.write(73, record.Index3);
						this.write(74, record.Index4);
					}
					break;
				case Dimension dimension:
					this.writeDimension(dimension);
					break;
				case Viewport viewport:
					this.marker(viewport.SubclassMarker);
					this.writeXYZ(10, viewport.Center);
					this.write(40, viewport.Width);
					this.write(41, viewport.Height);
					this.write(69, viewport.Id);
					break;
				default:
					// An entity type not handled above still gets its common groups, extended data
					// and children. Only its own groups are missing, and the notification reports
					// that.
					this.notify($"Entity {entity.ObjectName} written without its own groups", NotificationType.NotImplemented);
					break;
			}
			// Extended data follows the type's groups and comes before any children, so it stays
			// with the entity it belongs to.
			this.writeExtendedData(entity);

			// The recursion passes on the same paper-space flag, so vertices and attributes carry
			// 67 like their parent.
			IEnumerable<Entity> children = this.children(entity);
			if (children != null)
			{
				foreach (Entity child in children)
				{
					this.writeEntity(child, entity, paperSpace);
				}
				this.writeEntity(this.seqend(entity), entity, paperSpace);
			}
		}

		/// <summary>
		/// TEXT, ATTRIB and ATTDEF: the text groups, then those of the attribute.
		/// </summary>
		private void writeText(TextEntity text)
		{
			// These groups are the same for TEXT, ATTRIB and ATTDEF. The marker of the concrete
			// type follows them.
			this.marker(DxfSubclassMarker.Text);
			this.write(39, text.Thickness);
			this.writeXYZ(10, text.InsertPoint);
			this.write(40, text.Height);
			this.write(1, text.Value ?? string.Empty);
			this.write(50, degrees(text.Rotation));
			this.write(41, text.WidthFactor);
			this.write(51, degrees(text.ObliqueAngle));
			this.write(7, text.Style?.Name ?? "Standard");
			this.write(71, text.Mirror);
			this.write(72, text.HorizontalAlignment);
			this.writeXYZ(11, text.AlignmentPoint);
			this.writeXYZ(210, text.Normal);

			this.marker(text.SubclassMarker);
			// An attribute definition adds its prompt under 3 before the tag. An attribute or
			// attribute definition writes its vertical alignment under 74.
			if (text is AttributeBase attribute)
			{
				if (attribute is AttributeDefinition definition)
				{
					this.write(3, definition.Prompt ?? string.Empty);
				}
				this.write(2, attribute.Tag ?? string.Empty);
				this.write(70, attribute.Flags);
				this.write(74, attribute.VerticalAlignment);
			}
			else
			{
				// Plain text writes its vertical alignment under 73.
				this.write(73, text.VerticalAlignment);
			}
		}

		private void writePolyline<T>(Polyline<T> polyline, short m, short n, short mDensity, short nDensity)
			where T : Entity, IVertex
		{
			this.marker(polyline.SubclassMarker);
			// Always 1, because children never returns null for these types, so vertices and a
			// SEQEND always follow.
			this.write(66, (short)1);
			// Only the elevation is stored, so X and Y are always written as 0.
			this.writeXYZ(10, new XYZ(0, 0, polyline.Elevation));
			this.write(39, polyline.Thickness);
			this.write(70, polyline.Flags);
			this.write(40, polyline.StartWidth);
			this.write(41, polyline.EndWidth);
			// For a polygon mesh these carry the M and N vertex counts and densities. Plain 2D and
			// 3D polylines pass zeros.
			this.write(71, m);
			this.write(72, n);
			this.write(73, mDensity);
			this.write(74, nDensity);
			this.write(75, polyline.SmoothSurface);
			this.writeXYZ(210, polyline.Normal);
		}

		private void writeDimension(Dimension dimension)
		{
			this.marker(DxfSubclassMarker.Dimension);
			this.write(2, dimension.Block?.Name ?? string.Empty);
			this.writeXYZ(10, dimension.DefinitionPoint);
			this.writeXYZ(11, dimension.TextMiddlePoint);
			this.writeXYZ(12, dimension.InsertionPoint);
			this.write(70, dimension.Flags);
			this.write(1, dimension.Text ?? string.Empty);
			this.write(53, degrees(dimension.TextRotation));
			this.writeXYZ(210, dimension.Normal);
			this.write(3, dimension.Style?.Name ?? "Standard");

			// The common dimension groups are followed by those of the concrete type. A dimension
			// type with no case here gets only the common groups.
			switch (dimension)
			{
				case DimensionAligned aligned:
					this.marker(DxfSubclassMarker.AlignedDimension);
					this.writeXYZ(13, aligned.FirstPoint);
					this.writeXYZ(14, aligned.SecondPoint);
					// A linear dimension goes through the aligned case. It adds its rotation under
					// 50 between the points and 52.
					if (aligned is DimensionLinear linear)
					{
						this.write(50, degrees(linear.Rotation));
					}
					this.write(52, degrees(aligned.ExtLineRotation));
					if (aligned is DimensionLinear)
					{
						// The linear marker comes after the aligned groups, so a linear dimension
						// ends up with both markers.
						this.marker(DxfSubclassMarker.LinearDimension);
					}
					break;
				case DimensionAngular2Line angular:
					this.marker(angular.SubclassMarker);
					this.writeXYZ(13, angular.FirstPoint);
					this.writeXYZ(14, angular.SecondPoint);
					this.writeXYZ(15, angular.AngleVertex);
					this.writeXYZ(16, angular.DimensionArc);
					break;
				case DimensionAngular3Pt angular:
					this.marker(angular.SubclassMarker);
					this.writeXYZ(13, angular.FirstPoint);
					this.writeXYZ(14, angular.SecondPoint);
					this.writeXYZ(15, angular.AngleVertex);
					break;
				case DimensionDiameter diameter:
					this.marker(diameter.SubclassMarker);
					this.writeXYZ(15, diameter.AngleVertex);
					this.write(40, diameter.LeaderLength);
					break;
				case DimensionRadius radius:
					this.marker(radius.SubclassMarker);
					this.writeXYZ(15, radius.AngleVertex);
					this.write(40, radius.LeaderLength);
					break;
				case DimensionOrdinate ordinate:
					this.marker(ordinate.SubclassMarker);
					this.writeXYZ(13, ordinate.FeatureLocation);
					this.writeXYZ(14, ordinate.LeaderEndpoint);
					break;
			}
		}

		/// <summary>
		/// The extended data of an object: per application 1001 and its name, then the records.
		/// </summary>
		private void writeExtendedData(CadObject cadObject)
		{
			foreach (KeyValuePair<AppId, ExtendedData> pair in cadObject.ExtendedData)
			{
				this.write(1001, pair.Key?.Name ?? string.Empty);
				foreach (ExtendedDataRecord record in pair.Value.Records)
				{
					// The record's own code is written as is, so each record keeps the group code
					// it was read or built with.
					int code = (int)record.Code;
					switch (record)
					{
						case ExtendedDataControlString control:
							// True writes the closing brace and false the opening one.
							this.write(code, control.Value ? "}" : "{");
							break;
						case ExtendedDataLayer layer:
							// The layer is held as a handle and written as a name. A handle that
							// does not resolve to a layer is written as "0".
							this.write(code, this._document.TryGetCadObject(layer.Value, out Layer l) ? l.Name : "0");
							break;
						case ExtendedDataHandle handle:
							this.writeHandle(code, handle.Value);
							break;
						case ExtendedDataRecord<XYZ> point:
							// A point record fills three groups, code, code + 10 and code + 20,
							// for example 1010, 1020 and 1030.
							this.writeXYZ(code, point.Value);
							break;
						default:
							this.write(code, record.RawValue);
							break;
					}
				}
			}
		}

		/// <summary>
		/// A subclass marker, which files before AC1012 do not have.
		/// </summary>
		private void marker(string name)
		{
			// Before AC1012 no subclass marker is written, so callers can use this in every
			// version.
			if (this._r13)
			{
				this.write(100, name);
			}
		}
	}
}
