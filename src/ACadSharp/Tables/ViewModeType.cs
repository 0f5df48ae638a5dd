/*
 * Declares the ViewModeType enum in the tables namespace; it has no named members.
 */
namespace ACadSharp.Tables
{
	public enum ViewModeType
	{
	}
}
