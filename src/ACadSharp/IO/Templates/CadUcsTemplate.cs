/*
 * A UCS entry gets only the common extended data step.
 */
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadUcsTemplate : CadTableEntryTemplate<UCS>
	{
		public CadUcsTemplate(UCS ucs) : base(ucs)
		{
		}
	}
}
