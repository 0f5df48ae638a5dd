/*
 * Carries one message from reading or building, with its severity and, when there is one, an
 * exception.
 */
using System;

namespace ACadSharp
{
	public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);

	public class NotificationEventArgs : EventArgs
	{
		public string Message { get; }

		public NotificationType NotificationType { get; }

		public Exception Exception { get; }

		/// <summary>
		/// With no further arguments, the type is None and the exception is null.
		/// </summary>
		public NotificationEventArgs(string message, NotificationType notificationType = NotificationType.None, Exception exception = null)
		{
			this.Message = message;
			this.NotificationType = notificationType;
			this.Exception = exception;
		}
	}
}
