using Newtonsoft.Json;
using System;

namespace QualaNor.Core.Senders.Sms.Twilio
{
    /// <summary>
    /// Body of a Twilio error reply.
    /// </summary>
    public class TwilioSmsResponse
    {
        /// <summary>
        /// Error code.
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// Error message.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// A link to a page with troubleshooting information.
        /// </summary>
        [JsonProperty("more_info")]
        public string MoreInfo { get; set; }

        /// <summary>
        /// HTTP status code.
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        public static TwilioSmsResponse Convert(string responseBody)
        {
            return JsonConvert.DeserializeObject<TwilioSmsResponse>(responseBody);
        }
    }
}
