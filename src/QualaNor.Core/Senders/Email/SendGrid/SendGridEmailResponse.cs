/*
 * Parses a SendGrid error response body into its array of errors using Json.NET.
 */
using Newtonsoft.Json;

namespace QualaNor.Core.Senders.Email.SendGrid;

public class SendGridEmailResponse
{
    [JsonProperty("errors")]
    public SendGridEmailError[] Errors { get; set; }

    public static SendGridEmailResponse Convert(string responseBody)
    {
        return JsonConvert.DeserializeObject<SendGridEmailResponse>(responseBody);
    }
}
