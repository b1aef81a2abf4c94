namespace Microsoft.AspNetCore.Http;

public static class HttpRequestExtensions {

    /// <summary>
    /// Returns if a request is done via AJAX.
    /// </summary>
    /// <param name="request">HttpRequest</param>
    /// <returns>bool</returns>
    public static bool IsAjaxRequest(this HttpRequest request) {

        if (request == null) {
            throw new ArgumentNullException("request");
        }

        // The match ignores case, so "XMLHttpRequest" also counts. If the header has several
        // values, they are joined with commas and no longer match.
        return request.Headers != null && !string.IsNullOrEmpty(request.Headers["X-Requested-With"]) && string.Equals(request.Headers["X-Requested-With"], "XmlHttpRequest", StringComparison.OrdinalIgnoreCase);
    }
}
