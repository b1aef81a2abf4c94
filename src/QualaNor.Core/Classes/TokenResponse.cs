/*
 * Reads the JSON reply of an OAuth2 token request, mapping its snake_case field names onto these
 * properties.
 */
using Newtonsoft.Json;

namespace QualaNor.Core.Classes
{
    /// <summary>
    /// OAuth2 token endpoint reply.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Nullable, so a reply without expires_in still reads; the value counts seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public int? ExpiresIn { get; set; }
    }
}
