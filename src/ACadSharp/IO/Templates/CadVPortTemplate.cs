/*
 * A viewport entry gets only the common extended data step.
 */
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadVPortTemplate : CadTableEntryTemplate<VPort>
	{
		public CadVPortTemplate(VPort vport) : base(vport)
		{
		}
	}
}
