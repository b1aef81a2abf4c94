using Microsoft.Net.Http.Headers;

namespace Microsoft.AspNetCore.Http;

public static class HeaderDictionaryExtensions
{
    /// <summary>
    /// Sets Content-Disposition header. File name will be encoded so the file name that user will receive will be rendered properly
    /// </summary>
    public static void SetHttpFileName(this IHeaderDictionary headers, string? fileName)
    {
        var contentDispostionHeader = new ContentDispositionHeaderValue("attachment");
        // SetHttpFileName fills both the plain filename and the encoded filename* parameter, so
        // non-ASCII names reach the browser intact.
        contentDispostionHeader.SetHttpFileName(fileName);
        headers[Net.Http.Headers.HeaderNames.ContentDisposition] = contentDispostionHeader.ToString()!;
    }
}
