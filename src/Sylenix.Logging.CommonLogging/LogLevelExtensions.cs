/*
 * Converts log levels in both directions between Common.Logging and Microsoft.Extensions.Logging.
 * Each level is paired with the one of the same name, except Fatal, which pairs with Critical. Any
 * value without its own case falls back to the target enum's off level.
 */
using CL = Common.Logging;
using MEL = Microsoft.Extensions.Logging;

namespace Sylenix.Logging.CommonLogging
{
    public static class LogLevelExtensions
    {
        public static MEL.LogLevel Convert(this CL.LogLevel logLevel)
        {
            switch (logLevel)
            {
                case CL.LogLevel.Trace:
                // All has no Microsoft counterpart and becomes Trace, the most verbose level, so
                // converting All there and back yields CL Trace rather than All.
                case CL.LogLevel.All:
                    return MEL.LogLevel.Trace;
                case CL.LogLevel.Debug:
                    return MEL.LogLevel.Debug;
                case CL.LogLevel.Info:
                    return MEL.LogLevel.Information;
                case CL.LogLevel.Warn:
                    return MEL.LogLevel.Warning;
                case CL.LogLevel.Error:
                    return MEL.LogLevel.Error;
                case CL.LogLevel.Fatal:
                    return MEL.LogLevel.Critical;
                case CL.LogLevel.Off:
                // Undefined values, such as a CL.LogLevel cast from an integer with no named
                // member, map to None just as Off does.
                default:
                    return MEL.LogLevel.None;
            }
        }

        /// <summary>
        /// For the seven defined Microsoft levels, converting here and then back through the other
        /// Convert returns the starting level.
        /// </summary>
        public static CL.LogLevel Convert(this MEL.LogLevel logLevel)
        {
            switch (logLevel)
            {
                case MEL.LogLevel.Trace:
                    return CL.LogLevel.Trace;
                case MEL.LogLevel.Debug:
                    return CL.LogLevel.Debug;
                case MEL.LogLevel.Information:
                    return CL.LogLevel.Info;
                case MEL.LogLevel.Warning:
                    return CL.LogLevel.Warn;
                case MEL.LogLevel.Error:
                    return CL.LogLevel.Error;
                case MEL.LogLevel.Critical:
                    return CL.LogLevel.Fatal;
                case MEL.LogLevel.None:
                default:
                    return CL.LogLevel.Off;
            }
        }
    }
}
