namespace QualaNor.Modules.Video;

using System = global::System;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.6.3.0 (NJsonSchema v11.5.2.0 (Newtonsoft.Json v13.0.0.0))")]
public class GlobalConf
{
    private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

    /// <summary>Minimum severity of the logs.</summary>
    [Newtonsoft.Json.JsonProperty("logLevel", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string LogLevel { get; set; }

    /// <summary>
    /// Destinations of log messages.<br/>
    /// - stdout: standard output<br/>
    /// - file: log.logFile file<br/>
    /// - syslog: syslog server, to enable syslog it's mandatory to enable global syslog.logDestinations entries
    /// </summary>
    [Newtonsoft.Json.JsonProperty("logDestinations", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> LogDestinations { get; set; }

    /// <summary>Path of the file where logs are written.
    /// Version 2.12.0 This can be a pattern: <br/>
    /// - %path: path of the config file<br/>
    /// - %Y: year<br/>
    /// - %m: month<br/>
    /// - %d: day<br/>
    /// - %H: hour<br/>
    /// - %M: minute<br/>
    /// - %S: second<br/>
    /// - %f: file name and extension<br/>
    /// - %s: file name without extension</summary>
    [Newtonsoft.Json.JsonProperty("logFile", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string LogFile { get; set; }

    /// <summary>Prefix that is added to all syslog messages emitted by MediaMTX.</summary>
    [Newtonsoft.Json.JsonProperty("sysLogPrefix", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string SysLogPrefix { get; set; }

    /// <summary>
    /// Timeout of read operations.
    /// This can decrease bandwidth error rates. Increase this is you're having issuse with large UDP packets.
    /// Version 2.10.0 This was renamed from readTimeout to readTimeout
    /// </summary>
    [Newtonsoft.Json.JsonProperty("readTimeout", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ReadTimeout { get; set; }

    /// <summary>
    /// Timeout of write operations.
    /// Increase this if the stream has bitrate higher than 300 mbps.
    /// Version 2.10.0 This was renamed from writeTimeout to writeTimeout
    /// </summary>
    [Newtonsoft.Json.JsonProperty("writeTimeout", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WriteTimeout { get; set; }

    /// <summary>Number of packets in the write queue.
    /// Increase this is you see the error "write queue is full".
    /// Version 2.10.0 This was renamed from writeQueueSize to writeQueueSize</summary>
    [Newtonsoft.Json.JsonProperty("writeQueueSize", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long WriteQueueSize { get; set; }

    /// <summary>Maximum payload size of UDP packets.
    /// Version 2.10.0 This was renamed from udpMaxPayloadSize to udpMaxPayloadSize</summary>
    [Newtonsoft.Json.JsonProperty("udpMaxPayloadSize", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long UdpMaxPayloadSize { get; set; }

    /// <summary>Size of the UDP read buffer <br/>
    /// Increase this on networks with large bandwidth, in order to avoid errors related to circular buffer<br/>
    /// Version 2.10.0 This was renamed from readBufferSize to udpReadBufferSize</summary>
    [Newtonsoft.Json.JsonProperty("udpReadBufferSize", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long UdpReadBufferSize { get; set; }

    /// <summary>Command to run when a client connects to the server.
    /// Version 2.10.0 This was renamed from runOnConnect to runOnConnect
    /// Version 2.12.0 environment variables can be used here</summary>
    [Newtonsoft.Json.JsonProperty("runOnConnect", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RunOnConnect { get; set; }

    /// <summary>Restart the command as soon as it exits.
    /// Version 2.10.0 This was renamed from runOnConnectRestart to runOnConnectRestart</summary>
    [Newtonsoft.Json.JsonProperty("runOnConnectRestart", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool RunOnConnectRestart { get; set; }

    /// <summary>
    /// Command to run when a client disconnects from the server.<br/>
    /// Version 2.10.0 This was renamed from runOnDisconnect to runOnDisconnect<br/>
    /// Version 2.12.0 environment variables can be used here
    /// </summary>
    [Newtonsoft.Json.JsonProperty("runOnDisconnect", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RunOnDisconnect { get; set; }

    /// <summary>
    /// Authentication strategy.
    /// Version 2.10.0 authMethod <br/>
    /// - internal: credentials are stored in the authInternalUsers section<br/>
    /// - http: an external HTTP URL is contacted to perform authentication<br/>
    /// - jwt: a JWT provided by an external server is used, and checked with a JWKS
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authMethod", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string AuthMethod { get; set; }

    /// <summary>
    /// List of users (Version 2.10.0 This was renamed from authInternalUsers to authInternalUsers)
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authInternalUsers", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<AuthInternalUser> AuthInternalUsers { get; set; }

    /// <summary>URL of the external authentication server.
    /// Version 2.10.0 This was renamed from authHTTPAddress to authHTTPAddress</summary>
    [Newtonsoft.Json.JsonProperty("authHTTPAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string AuthHTTPAddress { get; set; }

    /// <summary>
    /// Do not perform authentication for certain actions. Format is:<br/>
    /// - action: if specified, the action must match, otherwise all actions are matched<br/>
    /// - path: if specified, the path must match, otherwise all paths are matched<br/>
    /// - ips: if specified, the IP must match, otherwise all IPs are matched<br/>
    /// - users: if specified, the username must match, otherwise all users are matched<br/>
    /// Version 2.10.0 This was renamed from authHTTPExclude to authHTTPExclude
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authHTTPExclude", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<AuthInternalUserPermission> AuthHTTPExclude { get; set; }

    /// <summary>
    /// URL pointing to a provider of JWKS (JSON Web Key Sets), which in turn provides public keys to validate JWTs.<br/>
    /// This can be an arbitrary URL, or for instance:<br/>
    /// - an endpoint exposed by Keycloak, in the form http://keycloak:8080/realms/my-realm/protocol/openid-connect/certs<br/>
    /// - an endpoint exposed by Auth0, in the form https://my-domain.us.auth0.com/.well-known/jwks.json<br/>
    /// Version 2.10.0 This was renamed from authJWTJWKS to authJWTJWKS
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authJWTJWKS", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string AuthJWTJWKS { get; set; }

    /// <summary>Fingerprint of the X509 certificate used by the JWT issuer, in order to perform strict JWKS verification.
    /// Version v2.12.0 This is deprecated when authOAuth2Provider is used</summary>
    [Newtonsoft.Json.JsonProperty("authJWTJWKSFingerprint", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string AuthJWTJWKSFingerprint { get; set; }

    /// <summary>
    /// Name of the JWT claim that contains username.
    /// Version 2.10.0 This was renamed from authJWTClaimKey to authJWTClaimKey
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authJWTClaimKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string AuthJWTClaimKey { get; set; }

    /// <summary>
    /// Do not perform authentication for certain actions. Format is:<br/>
    /// - action: if specified, the action must match, otherwise all actions are matched<br/>
    /// - path: if specified, the path must match, otherwise all paths are matched<br/>
    /// - ips: if specified, the IP must match, otherwise all IPs are matched<br/>
    /// - users: if specified, the username must match, otherwise all users are matched<br/>
    /// Version 2.10.0 This was renamed from authJWTExclude to authJWTExclude
    /// </summary>
    [Newtonsoft.Json.JsonProperty("authJWTExclude", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<AuthInternalUserPermission> AuthJWTExclude { get; set; }

    /// <summary>Read the JWT from the query parameter instead of the Authorization header.
    /// This is required in order to use WebRTC.
    /// Version 2.10.0 This was renamed from authJWTInHTTPQuery to authJWTInHTTPQuery</summary>
    [Newtonsoft.Json.JsonProperty("authJWTInHTTPQuery", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool AuthJWTInHTTPQuery { get; set; }

    /// <summary>Enable the HTTP API.</summary>
    [Newtonsoft.Json.JsonProperty("api", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Api { get; set; }

    /// <summary>Address of the API listener, in format ip:port or :port..
    /// Version 2.10.0 This was renamed from apiAddress to apiAddress</summary>
    [Newtonsoft.Json.JsonProperty("apiAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ApiAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with HTTPS.
    /// Version 2.10.0 This was renamed from apiEncryption to apiEncryption
    /// Version 2.12.0 The parameters apiServerKey andapiServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("apiEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool ApiEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.10.0 This was renamedfrom apiServerKey to apiServerKey</summary>
    [Newtonsoft.Json.JsonProperty("apiServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ApiServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.10.0 This was renamed from apiServerCert to apiServerCert</summary>
    [Newtonsoft.Json.JsonProperty("apiServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ApiServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins. It is mandatory for controlling the server with web-based software, like the editor at the root path (http://localhost:9997).<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   apiAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    ///   Version 2.10.0 This was renamed from apiAllowOrigins to apiAllowOrigins
    /// </summary>
    [Newtonsoft.Json.JsonProperty("apiAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> ApiAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///    - 192.168.X.X
    /// </summary>
    [Newtonsoft.Json.JsonProperty("apiTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> ApiTrustedProxies { get; set; }

    /// <summary>Enable the Prometheus client.
    /// Prometheus is an open-source systems monitoring and alerting toolkit.
    /// Moreover, since version 2.12.0, metrics of all configured runOnReady/runOnDemand commands are provided.
    /// Version 2.10.0 This was renamed from metrics to metrics</summary>
    [Newtonsoft.Json.JsonProperty("metrics", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Metrics { get; set; }

    /// <summary>Address of the metrics listener, in format ip:port or :port..
    /// Version 2.10.0 This was renamed from metricsAddress to metricsAddress</summary>
    [Newtonsoft.Json.JsonProperty("metricsAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MetricsAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with HTTPS.
    /// Version 2.10.0 This was renamed from metricsEncryption to metricsEncryption
    /// Version 2.12.0 The parameters metricsServerKey andmetricsServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("metricsEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool MetricsEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.10.0 This was renamedfrom metricsServerKey to metricsServerKey</summary>
    [Newtonsoft.Json.JsonProperty("metricsServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MetricsServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.10.0 This was renamed from metricsServerCert to metricsServerCert</summary>
    [Newtonsoft.Json.JsonProperty("metricsServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MetricsServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins.<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   metricsAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    ///   Version 2.10.0 This was renamed from metricsAllowOrigins to metricsAllowOrigins
    /// </summary>
    [Newtonsoft.Json.JsonProperty("metricsAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> MetricsAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///    - 192.168.X.X
    /// </summary>
    [Newtonsoft.Json.JsonProperty("metricsTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> MetricsTrustedProxies { get; set; }

    /// <summary>Enable the performance monitor client.
    /// The performance monitor client offers endpoints to access useful Go metrics about MediaMTX that can be used to debug performances and issues.
    /// Available at /debug/pprof
    /// Version 2.10.0 This was renamed from pprof to pprof</summary>
    [Newtonsoft.Json.JsonProperty("pprof", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Pprof { get; set; }

    /// <summary>Address of the pprof listener, in format ip:port or :port..
    /// Version 2.10.0 This was renamed from pprofAddress to pprofAddress</summary>
    [Newtonsoft.Json.JsonProperty("pprofAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PprofAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with HTTPS.
    /// Version 2.10.0 This was renamed from pprofEncryption to pprofEncryption
    /// Version 2.12.0 The parameters pprofServerKey andpprofServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("pprofEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool PprofEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.10.0 This was renamedfrom pprofServerKey to pprofServerKey</summary>
    [Newtonsoft.Json.JsonProperty("pprofServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PprofServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.10.0 This was renamed from pprofServerCert to pprofServerCert</summary>
    [Newtonsoft.Json.JsonProperty("pprofServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PprofServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins.<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   pprofAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    ///   Version 2.10.0 This was renamed from pprofAllowOrigins to pprofAllowOrigins
    /// </summary>
    [Newtonsoft.Json.JsonProperty("pprofAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> PprofAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///    - 192.168.X.X
    /// </summary>
    [Newtonsoft.Json.JsonProperty("pprofTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> PprofTrustedProxies { get; set; }

    /// <summary>Enable the playback server.
    /// Available at /get
    /// Version 2.10.0 This was renamed from playback to playback
    /// Version 2.12.0 this was removed</summary>
    [Newtonsoft.Json.JsonProperty("playback", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Playback { get; set; }

    /// <summary>Address of the server listener, in format ip:port or :port..
    /// Version 2.10.0 This was renamed from playbackAddress to playbackAddress</summary>
    [Newtonsoft.Json.JsonProperty("playbackAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PlaybackAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with HTTPS.
    /// Version 2.10.0 This was renamed from playbackEncryption to playbackEncryption
    /// Version 2.12.0 The parameters playbackServerKey andplaybackServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("playbackEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool PlaybackEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.10.0 This was renamedfrom playbackServerKey to playbackServerKey</summary>
    [Newtonsoft.Json.JsonProperty("playbackServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PlaybackServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.10.0 This was renamed from playbackServerCert to playbackServerCert</summary>
    [Newtonsoft.Json.JsonProperty("playbackServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string PlaybackServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins.<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   playbackAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    /// </summary>
    [Newtonsoft.Json.JsonProperty("playbackAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> PlaybackAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///    - 192.168.X.X
    /// </summary>
    [Newtonsoft.Json.JsonProperty("playbackTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> PlaybackTrustedProxies { get; set; }

    /// <summary>Enable the RTSP server.</summary>
    [Newtonsoft.Json.JsonProperty("rtsp", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Rtsp { get; set; }

    /// <summary>
    /// Accepted network types.
    /// Changing this parameter can lead to better performance or compatibility, see Transport protocols.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("rtspTransports", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> RtspTransports { get; set; }

    /// <summary>
    /// Encrypt handshake and UDP streams with TLS (RTSPS).
    /// Changing this parameter can lead to better performance or compatibility, see Transport protocols.<br/>
    /// Version 2.10.0 This was renamed from rtspEncryption to rtspEncryption
    /// v2.14.0/.pattern: (no|optional|strict)
    /// v2.14.0/.default1: no
    /// v2.14.0/.default2: strict
    /// </summary>
    [Newtonsoft.Json.JsonProperty("rtspEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtspEncryption { get; set; }

    /// <summary>Address of the TCP/RTSP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from rtspAddress to rtspAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtspAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtspAddress { get; set; }

    /// <summary>Address of the TCP/RTSPS listener. This is needed only when encryption is "strict" or "optional".
    /// Version 2.10.0 This was renamed from rtspAddress to rtspsAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtspsAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtspsAddress { get; set; }

    /// <summary>Address of the UDP/RTP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from rtspAddress to rtpAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtpAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtpAddress { get; set; }

    /// <summary>Address of the UDP/RTCP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from rtspAddress to rtcpAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtcpAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtcpAddress { get; set; }

    /// <summary>Range of IPv4 addresses to use for multicast.
    /// Version 2.10.0 This was renamed from multicastIPRange to multicastIPRange</summary>
    [Newtonsoft.Json.JsonProperty("multicastIPRange", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MulticastIPRange { get; set; }

    /// <summary>UDP/RTP port to use for multicast.</summary>
    [Newtonsoft.Json.JsonProperty("multicastRTPPort", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long MulticastRTPPort { get; set; }

    /// <summary>UDP/RTCP port to use for multicast.</summary>
    [Newtonsoft.Json.JsonProperty("multicastRTCPPort", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long MulticastRTCPPort { get; set; }

    /// <summary>Address of the UDP/SRTP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from srtpAddress to srtpAddress</summary>
    [Newtonsoft.Json.JsonProperty("srtpAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string SrtpAddress { get; set; }

    /// <summary>Address of the UDP/SRTCP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from srtcpAddress to srtcpAddress</summary>
    [Newtonsoft.Json.JsonProperty("srtcpAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string SrtcpAddress { get; set; }

    /// <summary>UDP/SRTP port to use for multicast.</summary>
    [Newtonsoft.Json.JsonProperty("multicastSRTPPort", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long MulticastSRTPPort { get; set; }

    /// <summary>UDP/SRTCP port to use for multicast.</summary>
    [Newtonsoft.Json.JsonProperty("multicastSRTCPPort", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long MulticastSRTCPPort { get; set; }

    /// <summary>Path to the server key.
    /// This is needed only when encryption is "strict" or "optional".
    /// This can be generated with:
    ///   openssl genrsa -out server.key 2048
    ///   openssl req -new -x509 -sha256 -key server.key -out server.crt -days 3650
    /// Version 2.10.0 This was renamed from rtspServerKey to rtspServerKey</summary>
    [Newtonsoft.Json.JsonProperty("rtspServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtspServerKey { get; set; }

    /// <summary>Path to the server certificate. This is needed only when encryption is "strict" or "optional".
    /// Version 2.10.0 This was renamed from rtspServerCert to rtspServerCert</summary>
    [Newtonsoft.Json.JsonProperty("rtspServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtspServerCert { get; set; }

    /// <summary>
    /// Authentication methods.
    /// Version 2.10.0 This was renamed from rtspAuthMethods to rtspAuthMethods
    /// Version 2.11.0 the value digestAuth was renamed into digest
    /// </summary>
    [Newtonsoft.Json.JsonProperty("rtspAuthMethods", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> RtspAuthMethods { get; set; }

    /// <summary>Enable the RTMP server.</summary>
    [Newtonsoft.Json.JsonProperty("rtmp", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Rtmp { get; set; }

    /// <summary>Address of the RTMP listener. This is needed only when encryption is "no" or "optional".
    /// Version 2.10.0 This was renamed from rtmpAddress to rtmpAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtmpAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtmpAddress { get; set; }

    /// <summary>
    /// Encrypt connections with TLS (RTMPS).<br/>
    /// 
    /// Version 2.10.0 This was renamed from rtmpEncryption to rtmpEncryption<br/>
    /// Version 2.12.0 The parameters apiServerKey andapiServerCert were added (previously taken from server* parameters)<br/>
    /// v2.14.0/.pattern: (no|strict)<br/>
    /// v2.12.0/.default: no
    /// </summary>
    [Newtonsoft.Json.JsonProperty("rtmpEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtmpEncryption { get; set; }

    /// <summary>Address of the RTMPS listener. This is needed only when encryption is "strict".
    /// Version 2.10.0 This was renamed from rtmpsAddress to rtmpsAddress</summary>
    [Newtonsoft.Json.JsonProperty("rtmpsAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtmpsAddress { get; set; }

    /// <summary>Path to the server key. This is needed only when encryption is "strict" or "optional".
    /// This can be generated with:
    ///   openssl genrsa -out server.key 2048
    ///   openssl req -new -x509 -sha256 -key server.key -out server.crt -days 3650
    /// Version 2.10.0 This was renamed from rtmpServerKey to rtmpServerKey</summary>
    [Newtonsoft.Json.JsonProperty("rtmpServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtmpServerKey { get; set; }

    /// <summary>Path to the server certificate. This is needed only when encryption is "strict" or "optional".
    /// Version 2.10.0 This was renamed from rtmpServerCert to rtmpServerCert</summary>
    [Newtonsoft.Json.JsonProperty("rtmpServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RtmpServerCert { get; set; }

    /// <summary>Enable the HLS server.</summary>
    [Newtonsoft.Json.JsonProperty("hls", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Hls { get; set; }

    /// <summary>Address of the HLS listener. This can be used by web servers to serve static files.
    /// Version 2.10.0 This was renamed from hlsAddress to hlsAddress</summary>
    [Newtonsoft.Json.JsonProperty("hlsAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with HTTPS.
    /// Version 2.10.0 This was renamed from hlsEncryption to hlsEncryption
    /// Version 2.12.0 The parameters hlsServerKey andhlsServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("hlsEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool HlsEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.10.0 This was renamedfrom hlsServerKey to hlsServerKey</summary>
    [Newtonsoft.Json.JsonProperty("hlsServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.10.0 This was renamed from hlsServerCert to hlsServerCert</summary>
    [Newtonsoft.Json.JsonProperty("hlsServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins.<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   hlsAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    /// Version 2.10.0 This was renamed from hlsAllowOrigins to hlsAllowOrigins
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> HlsAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///      - 192.168.X.X
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> HlsTrustedProxies { get; set; }

    /// <summary>
    /// Always mux path, even without readers.
    /// Useful to avoid discontinuities in the timestamps.
    /// Inoffensive, since mux are lazily created
    /// Version 2.10.0 This was renamed from hlsAlwaysRemux to hlsAlwaysRemux
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsAlwaysRemux", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool HlsAlwaysRemux { get; set; }

    /// <summary>
    /// HLS variant.
    /// This is the kind of HLS server that is emulated. Different variants have different compatibilities:
    ///   mpegts: old and widely supported
    ///   fmp4: more modern, the default
    ///   lowLatency: optimized for low latency
    ///
    /// Version 2.10.0 This was renamed from hlsVariant to hlsVariant
    /// v2.14.0/.pattern: (mpegts|fmp4|lowLatency)
    /// v2.14.0/.default: fmp4
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsVariant", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsVariant { get; set; }

    /// <summary>
    /// Minimum number of segments in the HLS playlist.
    /// A number higher than 2 increases the stream delay, but makes it more resistent to client-server bitrate fluctuations.
    /// Minimum is 3 when hlsVariant is lowLatency.
    /// v2.10.0 hlsSegmentCount -> hlsSegmentCount
    /// v2.14.0/.pattern: [0-9]+
    /// v2.14.0/.default: 7
    /// v2.14.0/.examples: 3, 7
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsSegmentCount", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long HlsSegmentCount { get; set; }

    /// <summary>
    /// Minimum duration of each segment.
    /// This is the minimum length, in terms of duration attribute, of each segment.
    /// Since segments are created when an IDR frame is received, and each segment contains at least once segment, the real segment duration depends on the interval between IDR frames (i.e. the GOP size, in encoder settings).
    /// Longer segments reduce server and client load, but increase stream delay.
    /// This is ignored when hlsVariant is lowLatency.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsSegmentDuration", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsSegmentDuration { get; set; }

    /// <summary>
    /// Duration of each part. Every segment is split into parts, which are made available to the client before the segment is complete.
    /// Parts are used instead of segments in LL-HLS.
    /// Lower values reduce stream delay, but cause more requests to be sent from client to server (in addition to increase bandwidth consumption because of the HTTP overhead).
    /// Ideally this value should be set equal to: H / ((N - 0.5) * 2)
    /// Where:
    /// H is the desired stream delay;
    /// N is hlsSegmentCount, or 3 if the lower value;
    /// The architectural stream delay in LL-HLS mode is: (N - 0.5) * hlsPartDuration, that is around 1-2 seconds.
    /// This is used only when hlsVariant is lowLatency.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsPartDuration", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsPartDuration { get; set; }

    /// <summary>
    /// Maximum size of each segment or part.
    /// This prevents RAM exhaustion.
    /// Segment muxing is paused when the limit is reached, causing an interruption in the HLS stream.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsSegmentMaxSize", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsSegmentMaxSize { get; set; }

    /// <summary>Directory in which to save segments, instead of keeping them in the RAM.
    /// This decreases performance, but allows to save bandwidth and machines resources
    /// Version 2.10.0 This was renamedfrom hlsSegmentDir to hlsDirectory</summary>
    [Newtonsoft.Json.JsonProperty("hlsDirectory", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsDirectory { get; set; }

    /// <summary>
    /// Close a muxer after a certain period of inactivity.
    /// Version 2.10.0 This was renamed from hlsMuxerCloseAfter to hlsMuxerCloseAfter
    /// v2.14.0/.default: 1m
    /// v2.14.0/.examples: 30s, 1m,
    /// </summary>
    [Newtonsoft.Json.JsonProperty("hlsMuxerCloseAfter", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string HlsMuxerCloseAfter { get; set; }

    /// <summary>Enable the WebRTC server.
    /// Version 2.8.0 This was renamed from webRTC to webrtc</summary>
    [Newtonsoft.Json.JsonProperty("webrtc", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Webrtc { get; set; }

    /// <summary>Address of the WebRTC listener.
    /// Version 2.8.0 This was renamed from webRTC to webrtc</summary>
    [Newtonsoft.Json.JsonProperty("webrtcAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcAddress { get; set; }

    /// <summary>Enable encryption with TLS, that is with WebRTC-HTTPS.
    /// Version 2.8.0 This was renamed from webRTC to webrtc
    /// Version v2.12.0 The parameters pprofServerKey andpprofServerCert were added (previously taken from server* parameters)</summary>
    [Newtonsoft.Json.JsonProperty("webrtcEncryption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool WebrtcEncryption { get; set; }

    /// <summary>Path to server key if encryption is enabled
    /// Version 2.8.0 This was renamedfrom webRTC to webrtcServerKey</summary>
    [Newtonsoft.Json.JsonProperty("webrtcServerKey", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcServerKey { get; set; }

    /// <summary>Path to server certificate if encryption is enabled in order to use HTTPS 
    /// Version 2.8.0 This was renamed from webRTC to webrtcServerCert</summary>
    [Newtonsoft.Json.JsonProperty("webrtcServerCert", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcServerCert { get; set; }

    /// <summary>
    /// List of domains of the server, needed for Cross-Origin Resource Sharing (CORS): since the API uses HTTP, websites must perform requests from the same origin of the server.<br/>
    /// This section solves this issue by telling to browsers that the API is allowed to receive HTTP requests from other origins.<br/>
    /// An origin is defined by scheme (http), hostname (localhost), port (9998).<br/>
    /// Example:
    ///   webrtcAllowOrigins:
    ///     - 'http://my-custom-url.com:1234'
    ///   Version 2.8.0 This was renamed from webRTC to webrtc
    /// </summary>
    [Newtonsoft.Json.JsonProperty("webrtcAllowOrigins", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> WebrtcAllowOrigins { get; set; }

    /// <summary>
    /// List of IPv4 or IPv6 addresses of proxies and load balancers.
    /// They can override the IP of clients reported to hooks and logs by using the X-Forwarded-For header.
    /// Example:
    ///   ...trustedProxies:
    ///     - 192.168.X.X
    /// Version 2.8.0 This was renamed from webRTC to webrtc
    /// </summary>
    [Newtonsoft.Json.JsonProperty("webrtcTrustedProxies", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> WebrtcTrustedProxies { get; set; }

    /// <summary>UDP address where to listen for connections.<br/>
    /// Version 2.8.0 This was renamed from webRTC to webrtc<br/>
    /// v2.14.0/.default: :8189
    /// </summary>
    [Newtonsoft.Json.JsonProperty("webrtcLocalUDPAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcLocalUDPAddress { get; set; }

    /// <summary>
    /// TCP address where to reply to ICE/TCP requests, when UDP port is not reachable from web browsers for some reason.<br/>
    /// If the value is 0.0.0.0, TCP ICE candidates are not sent to clients, but you can still send sent to them manually.<br/>
    /// For instance, if port 8189 is mapped to 8500, the following configuration allows to circumvent the problem:
    ///   1. WebRTC-UDP - local: 8189 -> external: invalid, disable sending UDP candidates to browsers<br/>
    ///   2. WebRTC-TCP - local: 8189 -> external: 8500, i.e. webrtcLocalTCPAddress: <br/>
    /// On Windows, make sure to allow TCP traffic through the firewall.<br/>
    /// Version 2.8.0 This was renamed from webRTC to webrtc
    /// </summary>
    [Newtonsoft.Json.JsonProperty("webrtcLocalTCPAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcLocalTCPAddress { get; set; }

    /// <summary>Automatically discover the IPs of all network interfaces.
    /// At least one address between webrtcIPsFromInterfaces and webrtcAdditionalHosts must be filled.
    /// Version 2.8.0 This was renamed from webRTC to webrtc</summary>
    [Newtonsoft.Json.JsonProperty("webrtcIPsFromInterfaces", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool WebrtcIPsFromInterfaces { get; set; }

    /// <summary>
    /// Regular expressions used to filter network interfaces to discover. An empty list allows all interfaces.
    /// One between webrtcIPsFromInterfaces and webrtcIPsFromInterfacesList entries are needed in order to gather the local IPs that are sent to the WebRTC client.
    /// Version 2.8.0 This was renamed from webRTC to webrtc
    /// </summary>
    [Newtonsoft.Json.JsonProperty("webrtcIPsFromInterfacesList", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> WebrtcIPsFromInterfacesList { get; set; }

    /// <summary>List of additional hosts to advertise in SDPs. WebRTC can work only if ICE candidates are provided,
    /// therefore at least one des IP must be provided here, unless at least one of the above parameter webrtcIPsFromInterfaces is true.
    /// This is not needed when connecting with devices inside the same LAN
    /// (in that case local IPs are automatically detected).
    /// Version 2.8.0 This was renamed from webRTC to webrtc</summary>
    [Newtonsoft.Json.JsonProperty("webrtcAdditionalHosts", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<string> WebrtcAdditionalHosts { get; set; }

    /// <summary>List of ICE servers.
    /// Version 2.10.0 This was renamed from webrtcICEServers to webrtcICEServers
    /// Version 2.12.0 This was deprecated and re-implemented using webrtcICEServers2</summary>
    [Newtonsoft.Json.JsonProperty("webrtcICEServers2", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public System.Collections.Generic.ICollection<WebrtcICEServers2> WebrtcICEServers2 { get; set; }

    /// <summary>Maximum time to wait to receive the ICE candidates and connect.
    /// Version 2.10.0 This was renamed from webRTC to webrtcHandshakeTimeout</summary>
    [Newtonsoft.Json.JsonProperty("webrtcHandshakeTimeout", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcHandshakeTimeout { get; set; }

    /// <summary>Maximum time to wait to fetch WebRTC tracks before dismissing a connection request.
    /// Version 2.10.0 This was renamed from webRTC to webrtcTrackGatherTimeout</summary>
    [Newtonsoft.Json.JsonProperty("webrtcTrackGatherTimeout", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcTrackGatherTimeout { get; set; }

    /// <summary>Maximum time to wait for the STUN gathering process to complete.
    /// Version 2.10.0 This was renamed from webRTC to webrtcSTUNGatherTimeout</summary>
    [Newtonsoft.Json.JsonProperty("webrtcSTUNGatherTimeout", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string WebrtcSTUNGatherTimeout { get; set; }

    /// <summary>Enable the SRT server.</summary>
    [Newtonsoft.Json.JsonProperty("srt", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public bool Srt { get; set; }

    /// <summary>Address of the SRT listener.
    /// Version 2.10.0 This was renamed from srtAddress to srtAddress</summary>
    [Newtonsoft.Json.JsonProperty("srtAddress", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string SrtAddress { get; set; }

    [Newtonsoft.Json.JsonExtensionData()]
    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
    {
        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
        set { _additionalProperties = value; }
    }
}
