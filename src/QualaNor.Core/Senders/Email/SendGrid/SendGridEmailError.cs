/*
 * One error entry from a SendGrid error response, mapped from lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace QualaNor.Core.Senders.Email.SendGrid;

public class SendGridEmailError
{
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("field")]
    public string Field { get; set; }

    [JsonProperty("help")]
    public string Help { get; set; }
}
