/*
 * Logs an unhandled failure as fatal through the application logger, then closes and flushes the
 * global Serilog logger so the entry is written out.
 */
namespace BraviTra;

public static class AppExceptionHandler
{
  static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<App>();

  public static void OnUnhandledException(string message, System.Exception? er = null)
  {
    OnUnhandledException(m => m.Invoke(message), er);
  }

  public static void OnUnhandledException(System.Action<Microsoft.Extensions.Logging.ILoggerExtensions.LogDelegate> action, System.Exception? er = null)
  {
    log.Fatal(action, er);
    Serilog.Log.CloseAndFlush();
  }
}
