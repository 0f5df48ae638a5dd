/*
 * Holds the section name strings for the header and the objects.
 */
namespace ACadSharp.IO.DWG
{
	internal static class DwgSectionDefinition
	{
		public const string Header = "AcDb:Header";

		public const string AcDbObjects = "AcDb:AcDbObjects";
	}
}
