/*
 * InvalidOperationException subtype with the three standard constructors, so handlers can catch
 * this case apart from other invalid operations.
 */
using System;

namespace QualaNor.Core.Classes.Exceptions
{
	public class AutoCreateDisabledException : InvalidOperationException
	{
		public AutoCreateDisabledException()
		{
		}

		public AutoCreateDisabledException(string message)
			: base(message)
		{
		}

		public AutoCreateDisabledException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
