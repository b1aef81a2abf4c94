/*
 * InvalidOperationException subtype with the three standard constructors, letting catch blocks
 * single out this case from other invalid operations.
 */
using System;

namespace QualaNor.Core.Classes.Exceptions
{
	public class SensorDisabledException : InvalidOperationException
	{
		public SensorDisabledException()
		{
		}

		public SensorDisabledException(string message)
			: base(message)
		{
		}

		public SensorDisabledException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
