/*
 * Declares the ZeroHandling enum in the tables namespace; it has no named members.
 */
namespace ACadSharp.Tables
{
	public enum ZeroHandling
	{
	}
}
