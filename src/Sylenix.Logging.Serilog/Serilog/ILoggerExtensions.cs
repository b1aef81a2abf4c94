/*
 * Lets any Serilog logger stand in for a Microsoft.Extensions.Logging ILogger by wrapping it.
 */
namespace Serilog
{
    public static class ILoggerExtensions
    {
        public static Microsoft.Extensions.Logging.ILogger ToILogger(this Serilog.ILogger log)
        {
            return new Sylenix.Logging.Serilog.SerilogILoggerWrapper(log);
        }
    }
}
