using System;

namespace Xamarin.Forms
{
	public static class PageExtensions
	{
		/// <summary>
		/// Includes the exception information in the displayed alert message.
		/// </summary>
		public static System.Threading.Tasks.Task DisplayAlert(this Page page, string title, string message, string cancel, Exception exception)
		{
			// A null exception leaves the message unchanged; otherwise a blank line separates it
			// from exception.Message.
			string messageWithException = exception == null ? message : $"{message}{Environment.NewLine}{Environment.NewLine}{exception.Message}";

			return page.DisplayAlert(title, messageWithException, cancel);
		}
	}
}
