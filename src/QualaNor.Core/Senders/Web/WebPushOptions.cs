/*
 * Settings for WebPushSender. They comprise an on/off switch, service-account credential fields,
 * and a client configuration whose JSON property names come from the attributes. ProjectId is
 * stored once, on ClientConfig, and read through from the outer options.
 */
using Newtonsoft.Json;

namespace QualaNor.Core.Senders.Web;

public class WebPushOptions
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Returns null when ClientConfig has been set to null.
    /// </summary>
    public string ProjectId => ClientConfig?.ProjectId;

    public string VapidKey { get; set; } = "YOUR_VAPID_KEY";

    public string PrivateKeyId { get; set; } = "YOUR_PRIVATE_KEY_ID";

    public string PrivateKey { get; set; } = "YOUR_PRIVATE_KEY";

    public string ClientEmail { get; set; } = "YOUR_CLIENT_EMAIL";

    public string ClientId { get; set; } = "YOUR_CLIENT_ID";

    public WebPushClientConfig ClientConfig { get; set; } = new WebPushClientConfig();
}

public class WebPushClientConfig
{
    /// <summary>
    /// Derived from ProjectId rather than stored; for example, ProjectId "demo" gives
    /// "demo.firebaseapp.com".
    /// </summary>
    [JsonProperty("authDomain")]
    public string Authdomain => ProjectId + ".firebaseapp.com";

    /// <summary>
    /// For example, ProjectId "demo" gives "demo.appspot.com".
    /// </summary>
    [JsonProperty("storagebBcket")]
    public string Storagebucket => ProjectId + ".appspot.com";

    [JsonProperty("projectId")]
    public string ProjectId { get; set; } = "YOUR_PROJECT_ID";

    [JsonProperty("apiKey")]
    public string ApiKey { get; set; } = "YOUR_API_KEY";

    [JsonProperty("messagingSenderId")]
    public string MessagingSenderId { get; set; } = "YOUR_MESSAGING_SENDER_ID";

    [JsonProperty("appId")]
    public string Appid { get; set; } = "YOUR_APP_ID";
}
