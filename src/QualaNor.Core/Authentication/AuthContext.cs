/*
 * Builds and caches an authorization context for each authenticated user, access token or device.
 * GetAuthContext reads the id and access type from the principal's claims. It then loads the
 * matching entity, role and capability ids through a CoreDbContext that runs under
 * FullSystemAccess, and stores the result in a static in-memory cache keyed by "Session" plus the
 * id, with an absolute expiry one minute ahead. Logout removes an entry and raises LoggedOut. The
 * static constructor evicts any user whose RoleId change is saved, so that user's context is
 * rebuilt on the next call. NoAccess, FullSystemAccess and GetFullDomainAccess return a new
 * special context on each read.
 */
#nullable disable

using Sylenix.CS.EventArguments;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Classes.CachePolicy;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Extensions;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace QualaNor.Core.Authentication;

public class AuthContext:IAuthContext, IEquatable<IAuthContext>
{ 
    #region Construction

    /// <summary>
    /// This cache is shared by every request in the process. ClearAuthCache swaps in a new instance
    /// rather than emptying this one.
    /// </summary>
    private static InMemoryCacheClient<IAuthContext> cache = new();
    private static ILogger log => LogHelper.GetLogger<AuthContext>();
    /// <summary>
    /// Keys are this prefix followed by the Guid's default text form. Logout builds the same key
    /// from a Guid?, whose ToString gives the same text when it has a value, so the two keys match.
    /// </summary>
    private const string cacheRegion = "Session";

    static AuthContext() 
    { 
        // Runs once, when the type is first used, so the handler is subscribed a single time per
        // process.
        ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
    }

    private static void ObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
    {
        // Only modified User entities with RoleId among their changed properties are picked; other
        // edits leave cached contexts in place.
        var users = e.ModifiedItems
            .Where(m=>m.Entity is User)
            .Where(m=>m.ModifiedProperties.Any(p=>p.PropertyName == nameof(User.RoleId)))
            .Select(m => (User)m.Entity);

        foreach(var u in users)
        {
            Logout(u.ID);
        }
    }

    /// <summary>
    /// Permissions and Capabilities start as empty collections rather than null, so special
    /// contexts built without them can still be enumerated.
    /// </summary>
    public AuthContext(string name)
    {
        Name = name;

        Permissions = [];
        Capabilities = [];
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised by Logout with a null sender and the context that was removed from the cache.
    /// </summary>
    public static event EventHandler<EventArgs<IAuthContext>> LoggedOut;

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns NoAccess for a null or unauthenticated principal, for one that isn't a
    /// ClaimsPrincipal, and for claims without a Guid id. Any exception is logged and then rethrown
    /// unchanged.
    /// </summary>
    public static IAuthContext GetAuthContext(IServiceProvider serviceProvider, IPrincipal identity)
    {
        IAuthContext authContext;

        try
        {
            // This only logs a warning; resolution continues normally.
            if (serviceProvider.IsRootScope())
            {
                log.Warn("AuthContexts should never be resolved on the root scope because they are transient. Doing so may cause a memory leak.");
            }

            if (identity != null && identity.Identity.IsAuthenticated)
            {
                if (identity is ClaimsPrincipal claimsPrincipal)
                {
                    var accessIdentity = AccessIdentity.FromClaims(claimsPrincipal);

                    if (accessIdentity.Id is Guid userId)
                    {
                        var sessionCacheId = cacheRegion + accessIdentity.Id.ToString();

                        authContext = cache.GetOrCreate(sessionCacheId, key =>
                         {
                             // This result is returned when no row matches the id, for example a
                             // deleted user.
                             var result = NoAccess;

                             using(var dbContext = new CoreDbContext(FullSystemAccess))
                             {
                                 DbModels.Abstract.ScopeManagedEntity scopeManagedEntity;
                                 DbModels.Role role;
                                 Guid[] capabilityIds;

                                 switch(accessIdentity.Type)
                                 {
                                     case AccessType.User:
                                         var userQuery = dbContext.Users.Include(m => m.Role);
                                         

                                         // A single projected query fetches the entity, its role
                                         // and the role's capability ids. FirstOrDefault yields
                                         // null for an unknown id, so the null-conditional reads
                                         // below give a null entity and an empty id array.
                                         var userInfo = userQuery
                                           .Select(m => new { ScopedIdentity = m, Role = m.Role, CapabilityIds = m.Role.Capabilities.Select(c => c.ID).ToArray() })
                                           .FirstOrDefault(m => m.ScopedIdentity.ID == accessIdentity.Id!.Value);
                                 

                                         scopeManagedEntity = userInfo?.ScopedIdentity;
                                         role = userInfo?.Role;
                                         capabilityIds = userInfo?.CapabilityIds ?? [];
                                         break;
                                     

                                     case AccessType.Token:
                                        var tokenQuery = dbContext.AccessTokens.Include(m=>m.Role);
                                         var tokenInfo = tokenQuery.Select(m => new { ScopedIdentity = m, Role = m.Role, CapabilityIds = m.Role.Capabilities.Select(c=>c.ID).ToArray() }).FirstOrDefault(m => m.ScopedIdentity.ID == accessIdentity.Id!.Value);

                                        scopeManagedEntity = tokenInfo?.ScopedIdentity;
                                         role = tokenInfo?.Role;
                                         capabilityIds = tokenInfo?.CapabilityIds ?? [];
                                         break;

                                     case AccessType.Device:
                                         // Devices have no role, so they end up with no
                                         // capabilities or permissions.
                                         scopeManagedEntity = dbContext.InboundEndpoints.FindById(accessIdentity.Id.Value);
                                         capabilityIds = [];
                                         role = null;
                                         break;

                                     // Any other access type, such as the internal one, throws
                                     // here; the outer catch logs the error and rethrows it.
                                     default: throw new NotSupportedException($"Getting an {nameof(AuthContext)} instance for {nameof(QualaNor.Authentication.AccessType)}.{accessIdentity.Type} is not supported.");
                                 }

                                 if(scopeManagedEntity is not null)
                                 {
                                     // Only a user with an empty DomainId counts as a system
                                     // admin; tokens and devices never do.
                                     var isDomainPlaceholder = scopeManagedEntity is User u && u.DomainId == Guid.Empty;

                                     // True for tokens, devices and users without a domain. These
                                     // take DomainId from the Domain resolved from the service
                                     // provider, while other users keep their own. For example, a
                                     // user whose DomainId is Guid.Empty gets IsSystemAdmin true
                                     // and the registered Domain's ID.
                                     var isCleanUser = scopeManagedEntity is not User u3 || u3.DomainId == Guid.Empty;

                                     var name = (scopeManagedEntity as User)?.EmailAddress ?? scopeManagedEntity?.ToString();

                                     // Registered Capability services are filtered to the role's
                                     // ids, so a stored id with no registered capability is
                                     // dropped.
                                     var capabilities = serviceProvider.GetRequiredService<IEnumerable<Capability>>().Where(m => capabilityIds.Contains(m.ID)).ToArray();

                                     // Permissions are flattened across capabilities without
                                     // removing duplicates.
                                     var permissions = capabilities.SelectMany(m => m.Permissions).ToArray() ?? [];

                                     result = new AuthContext(name)
                                     {
                                         AccessType = accessIdentity.Type,
                                         Id = scopeManagedEntity.ID,
                                         IsSystemAdmin = isDomainPlaceholder,
                                         DomainId = isCleanUser ? serviceProvider.GetRequiredService<Domain>().ID : scopeManagedEntity.DomainId,
                                         CustomerId = scopeManagedEntity.CustomerId,
                                         FacilityId = scopeManagedEntity.FacilityId,
                                         Permissions = permissions,
                                         Capabilities = capabilities,
                                         RoleId = role?.ID
                                     };
                                 }
                             }

                             return result;
                         },
                        DateTime.UtcNow.Add(TimeSpan.FromMinutes(1))
                        );
                    }
                    else
                        authContext = NoAccess;
                }
                else
                    authContext = NoAccess;
            }
            else
            {
                authContext = NoAccess;
            }

            if (authContext == null)
                throw new NullReferenceException("No authentication context can be found.");
        }
        catch (Exception err)
        {
            log.Error("An error occurred when getting the authentication context.", err);
            throw;
        }

        return authContext;
    }

    /// <summary>
    /// A null id does nothing. An id with no cached entry removes nothing and raises no event.
    /// </summary>
    public static void Logout(Guid? userId)
    {
        if (userId.HasValue)
        {
            var cacheId = cacheRegion + userId.ToString();

            if (cache.TryRemove(cacheId, out var value))
            {
                log.Trace(m => m("User session cache cleared for {0}.", userId));

                LoggedOut?.Invoke(null, new(value));
            }
        }
    }

    public static void Logout(ClaimsPrincipal claimsPrincipal)
    {
        var accessIdentity = AccessIdentity.FromClaims(claimsPrincipal);
        Logout(accessIdentity.Id);
    }

    /// <summary>
    /// Every cached session is dropped at once, and LoggedOut is not raised for any of them.
    /// </summary>
    public static void ClearAuthCache()
    {
        cache = new();
    }

    #endregion

    #region Special Contexts

    /// <summary>
    /// Ids are set to Guid.Empty rather than null, and AccessType keeps its default value.
    /// </summary>
    public static AuthContext NoAccess => new("No Access")
    {
        Id = Guid.Empty,
        CustomerId = Guid.Empty,
        FacilityId = Guid.Empty
    };

    /// <summary>
    /// Sets only DomainId; id, customer and facility stay null, and it is built on each read. The
    /// program's own (internal) access.
    /// </summary>
    public static AuthContext GetFullDomainAccess(Guid domainId) => new($"Full Domain Access ({domainId})")
    {
        DomainId = domainId,
        AccessType = AccessType.BelviRioInternal,
    };

    /// <summary>
    /// Domain, customer, facility and id stay null.
    /// </summary>
    public static AuthContext FullSystemAccess => new("Full System Access") { AccessType = AccessType.BelviRioInternal };

    #endregion

    #region IAuthContext Implementation

    public string Name { get; }

    public Guid? Id { get; set; }

    public bool IsSystemAdmin { get; set; }

    public Guid? DomainId { get; set; }
    public Guid? CustomerId { get; set; }
    public Guid? FacilityId { get; set; }

    public Guid? RoleId { get; set; }

    public AccessType AccessType { get; set; }
    public IReadOnlyCollection<IResourcePermission> Permissions { get; set; }
    public IReadOnlyCollection<ICapability> Capabilities { get; set; }

    /// <summary>
    /// Compares the scalar fields and Name only, so contexts with the same role but differently
    /// built capability lists count as equal. A null argument is dereferenced and throws.
    /// </summary>
    public bool Equals(IAuthContext other)
    {
        return other.AccessType == AccessType &&
           other.IsSystemAdmin.Equals(IsSystemAdmin) &&
           other.DomainId.Equals(DomainId) &&
           other.CustomerId.Equals(CustomerId) &&
           other.FacilityId.Equals(FacilityId) &&
           other.RoleId.Equals(RoleId) &&
           other.Id.Equals(Id) &&
           other.Name == Name;
    }

    #endregion

    public override string ToString()
    {
        return Name;
    }
}
