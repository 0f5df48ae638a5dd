/*
 * Severity of a notification; builder warnings use Warning.
 */
namespace ACadSharp
{
	public enum NotificationType
	{
		NotImplemented,
		None,
		Warning,
		Error,
	}
}
