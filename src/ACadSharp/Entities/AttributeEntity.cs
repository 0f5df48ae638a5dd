using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// An attribute value attached to an insert (ATTRIB).
	/// </summary>
	[DxfName(DxfFileToken.EntityAttribute)]
	[DxfSubClass(DxfSubclassMarker.Attribute)]
	public class AttributeEntity : AttributeBase
	{
		public override string ObjectName => DxfFileToken.EntityAttribute;

		public override string SubclassMarker => DxfSubclassMarker.Attribute;
	}
}
