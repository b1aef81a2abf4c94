using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Authentication;
using QualaNor.Core.DbModels.Abstract;

namespace Microsoft.Extensions.DependencyInjection;

public static class IServiceScopeExtensions {

    /// <summary>
    /// Try to authenticate the <paramref name="serviceScope" /> via a <see cref="AccessToken"/>
    /// </summary>
    /// <param name="loginOptions">Will also login the current scope as  <see cref="AccessToken"/>'s device</param>
    public static Task Authenticate(
        this IServiceScope serviceScope, 
        AccessToken accessToken, 
        QualaNor.Core.Authentication.LoginOptions loginOptions) {
        // The token's ID is tagged as AccessType.AccessToken and passed to the shared login path.
        return Authenticate(serviceScope, accessToken.ID, AccessType.AccessToken, loginOptions);            
    }

    /// <summary>
    /// Try to authenticate the <paramref name="serviceScope" /> via a <see cref="InboundEndpoint"/>
    /// </summary>
    /// <param name="loginOptions">Will also login the current scope as  <see cref="InboundEndpoint"/>'s device</param>
    public static Task Authenticate(
        this IServiceScope serviceScope,
        InboundEndpoint endpoint,
        QualaNor.Core.Authentication.LoginOptions loginOptions)
    {
        return Authenticate(serviceScope, endpoint.ID, AccessType.InboundEndpoint, loginOptions);
    }

    /// <summary>
    /// This only logs in when the scope is still at NoAccess. A scope that is already authenticated
    /// is left unchanged, even if it holds a different identity.
    /// </summary>
    private static async Task Authenticate(
        this IServiceScope serviceScope,
        Guid authId,
        AccessType accessType,
        QualaNor.Core.Authentication.LoginOptions? loginOptions = null)
    {
        // Authenticate the context
        var authContext = serviceScope.ServiceProvider.GetService<IAuthContext>();
        // IAuthContext must be resolvable in this scope, because GetService returns null otherwise
        // and Equals would then be called on null.
        if (authContext.Equals(AuthContext.NoAccess))
        {
            var accessControl = serviceScope.ServiceProvider.GetRequiredService<QualaNor.Core.Authentication.AccessControl>();
            // Nothing after this await depends on the calling context, so the continuation may
            // resume on any thread.
            authContext = await accessControl.Login(authId, accessType, loginOptions).ConfigureAwait(false);

            // If authentication did not succeed we throw an exception
            if (authContext.Equals(AuthContext.NoAccess))
            {
                // A login that still yields NoAccess throws, so background work never continues
                // unauthenticated. The message contains the ID but not the access type.
                throw new InvalidOperationException($"Unable to authenticate sensor request for ID: {authId}");
            }
        }
    }
}
