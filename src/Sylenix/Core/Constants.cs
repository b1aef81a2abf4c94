/*
 * Holds a Content-Type value for CSV text encoded as UTF-8.
 */
namespace Sylenix.Core;

public static class Constants
{
    public const string CsvContentTypeCharsetUtf8 = "text/csv; charset=utf-8";
}
