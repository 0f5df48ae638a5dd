/*
 * Places a block record at a point with scale, rotation and normal, optionally as an array of rows
 * and columns, and owns the ATTRIB entities attached to it.
 */
using ACadSharp.Attributes;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A reference to a block (INSERT), with its attributes; Seqend closes the attribute list.
	/// </summary>
	[DxfName(DxfFileToken.EntityInsert)]
	[DxfSubClass(DxfSubclassMarker.BlockReference)]
	public class Insert : Entity
	{
		public override string ObjectName => DxfFileToken.EntityInsert;

		public override string SubclassMarker => DxfSubclassMarker.BlockReference;

		public BlockRecord Block { get; set; }

		public XYZ InsertPoint { get; set; }

		/// <summary>
		/// Each scale defaults to 1, so an unset insert keeps the block's own size.
		/// </summary>
		public double XScale { get; set; } = 1.0;

		public double YScale { get; set; } = 1.0;

		public double ZScale { get; set; } = 1.0;

		public double Rotation { get; set; }

		/// <summary>
		/// The default 1 by 1 array is a single placement.
		/// </summary>
		public ushort ColumnCount { get; set; } = 1;

		public ushort RowCount { get; set; } = 1;

		public double ColumnSpacing { get; set; }

		public double RowSpacing { get; set; }

		public XYZ Normal { get; set; } = XYZ.AxisZ;

		public Seqend Seqend { get; set; }

		public CadObjectCollection<AttributeEntity> Attributes { get; }

		public Insert()
		{
			// Built in the constructor so every attribute added gets this insert as its owner.
			this.Attributes = new CadObjectCollection<AttributeEntity>(this);
		}
	}
}
