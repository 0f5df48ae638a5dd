/*
 * Returns a version-dependent code string: the base sequence, with further codes appended for
 * AC1027 and later.
 */
namespace ACadSharp.IO.DWG
{
	internal static class VisualStyleDwgSchema
	{
		internal static string Types(ACadVersion version)
		{
			string seedtypes = "LLLLDDCLLCCLLDLCDLLLCLLLBLDL";
			if (version >= ACadVersion.AC1027)
			{
				seedtypes += "BBBBBBBBBLDDLCLLCBLLLBLCDLTBDD";
			}
			return seedtypes;
		}

	}
}
