/*
 * Vertical placement choices for dimension text, used by a dimension style.
 */
namespace ACadSharp.Tables
{
	public enum DimensionTextVerticalAlignment
	{
	}
}
