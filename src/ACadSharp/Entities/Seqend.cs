using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// Ends the vertices of a polyline or the attributes of an insert (SEQEND).
	/// </summary>
	[DxfName(DxfFileToken.EntitySequenceEnd)]
	[DxfSubClass(DxfSubclassMarker.Entity)]
	public class Seqend : Entity
	{
		public override string ObjectName => DxfFileToken.EntitySequenceEnd;

		public override string SubclassMarker => DxfSubclassMarker.Entity;
	}
}
