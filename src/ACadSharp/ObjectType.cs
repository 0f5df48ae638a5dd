/*
 * Object kinds; UNLISTED is the only member.
 */
namespace ACadSharp
{
	public enum ObjectType
	{
		UNLISTED,
	}
}
