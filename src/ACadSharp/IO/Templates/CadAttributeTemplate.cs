/*
 * Builds an attribute the same way as any text entity.
 */
using ACadSharp.Entities;

namespace ACadSharp.IO.Templates
{
	internal class CadAttributeTemplate : CadTextEntityTemplate
	{
		public CadAttributeTemplate(AttributeBase attribute) : base(attribute)
		{
		}
	}
}
