/*
 * UnauthorizedAccessException subtype. Besides the standard constructors, two overloads also take
 * a Type and an object and keep them in private fields next to the message.
 */
using System;
using System.Security;

namespace QualaNor.Core.Classes.Exceptions
{
	public class LicenseException : UnauthorizedAccessException
	{
		private Type type;
		private object obj;

		public LicenseException()
		{
		}

		public LicenseException(string message)
			: base(message)
		{
		}

		public LicenseException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LicenseException(Type type, object obj, string message)
			: base(message)
		{
			this.type = type;
			this.obj = obj;
		}

		public LicenseException(Type type, object obj, string message, Exception inner)
			: base(message, inner)
		{
			this.type = type;
			this.obj = obj;
		}
	}
}
