/*
 * Defines the ATTDEF template kept inside a block, adding a prompt string to the tag, flags and
 * text fields it inherits.
 */
using ACadSharp.Attributes;

namespace ACadSharp.Entities
{
	/// <summary>
	/// An attribute template inside a block (ATTDEF).
	/// </summary>
	[DxfName(DxfFileToken.EntityAttributeDefinition)]
	[DxfSubClass(DxfSubclassMarker.AttributeDefinition)]
	public class AttributeDefinition : AttributeBase
	{
		public override string ObjectName => DxfFileToken.EntityAttributeDefinition;

		public override string SubclassMarker => DxfSubclassMarker.AttributeDefinition;

		public string Prompt { get; set; }
	}
}
