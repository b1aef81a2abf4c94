/*
 * Enumerates six kinds of caller that an auth context can carry.
 */
namespace QualaNor.Authentication {
    public enum AccessType {
        User,
        Token,
        Endpoint,
        Viewer,
        Company,
        BelviRioInternal,

        /// <summary>
        /// Each alias shares its base member's value, so Device equals Endpoint.
        /// </summary>
        Normal = User,
        DeviceUser = User,
        WebPortal = User,
        AccessToken = Token,
        Device = Endpoint,
        InboundEndpoint = Endpoint
    }
}
