/*
 * Entry templates add nothing to the common extended data step.
 */
using ACadSharp.Tables;

namespace ACadSharp.IO.Templates
{
	internal class CadTableEntryTemplate<T> : CadTemplate<T> where T : TableEntry
	{
		public CadTableEntryTemplate(T entry) : base(entry)
		{
		}
	}
}
