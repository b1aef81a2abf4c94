/*
 * Converts log levels in both directions between Serilog's LogEventLevel and
 * Microsoft.Extensions.Logging's LogLevel, with one switch per direction.
 */
using Microsoft.Extensions.Logging;

namespace Serilog.Events
{
	public static class SerilogExtensions
	{
		public static LogLevel ToLogLevel(this LogEventLevel level)
		{
			// Any value that is not a named member falls through the switch and stays Trace.
			var result = LogLevel.Trace;
			switch (level)
			{
				case LogEventLevel.Error:
					result = LogLevel.Error;
					break;
				case LogEventLevel.Fatal:
					// Fatal maps to Critical, so a LogLevel.None converted to Serilog and back
					// comes out as Critical.
					result = LogLevel.Critical;
					break;
				case LogEventLevel.Information:
					result = LogLevel.Information;
					break;
				case LogEventLevel.Debug:
					result = LogLevel.Debug;
					break;
				case LogEventLevel.Verbose:
					result = LogLevel.Trace;
					break;
				case LogEventLevel.Warning:
					result = LogLevel.Warning;
					break;
			}

			return result;
		}

		public static LogEventLevel ToLogEventLevel(this LogLevel level)
		{
			// Any value that is not a named member falls through the switch and stays Verbose.
			var result = LogEventLevel.Verbose;
			switch (level)
			{
				case LogLevel.Critical:
				// None has no Serilog counterpart and is treated as the most severe level.
				case LogLevel.None:
					result = LogEventLevel.Fatal;
					break;
				case LogLevel.Debug:
					result = LogEventLevel.Debug;
					break;
				case LogLevel.Error:
					result = LogEventLevel.Error;
					break;
				case LogLevel.Information:
					result = LogEventLevel.Information;
					break;
				case LogLevel.Trace:
					result = LogEventLevel.Verbose;
					break;
				case LogLevel.Warning:
					result = LogEventLevel.Warning;
					break;
			}

			return result;
		}
	}
}
