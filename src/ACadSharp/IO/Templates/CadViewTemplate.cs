/*
 * A view entry gets only the common extended data step.
 */
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadViewTemplate : CadTableEntryTemplate<View>
	{
		public CadViewTemplate(View view) : base(view)
		{
		}
	}
}
