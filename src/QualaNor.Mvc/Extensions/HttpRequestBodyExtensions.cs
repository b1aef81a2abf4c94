using Newtonsoft.Json;

namespace Microsoft.AspNetCore.Http;

public static class HttpRequestBodyExtensions
{
    /// <summary>
    /// Reads the whole request body as JSON. For a string, a body that is not a JSON string is
    /// taken as the text itself, so a bare token can be posted.
    /// </summary>
    public static T FromBody<T>(this HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        var body = reader.ReadToEndAsync().GetAwaiter().GetResult();

        if (typeof(T) == typeof(string) && !body.TrimStart().StartsWith('"'))
        {
            return (T)(object)body;
        }

        return JsonConvert.DeserializeObject<T>(body);
    }
}
