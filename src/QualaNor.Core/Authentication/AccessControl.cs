/*
 * Signs users in through three routes: username and password, a known id and access type, or an
 * external identity matched by email. All of them end in the internal Login(ClaimsPrincipal)
 * overload, which clears earlier auth state for the principal, can issue a persistent cookie,
 * stores the principal in the scoped ClaimsPrincipalAccessor and returns the IAuthContext resolved
 * from the service provider. CreateClaimsPrincipal builds every principal, adding AccessIdentity
 * claims that carry the request's origin authority. LoginExternal keeps the application user and
 * the ASP.NET Identity account in step and saves only after the identity step succeeds, and Logout
 * undoes a sign-in.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Users = QualaNor.Core.DbModels;
namespace QualaNor.Core.Authentication

{
    public class AccessControl
    {
        private readonly IServiceProvider serviceProvider;
        private readonly UserManager<ApplicationUser> userManager;
        private readonly SignInManager<ApplicationUser> signInManager;
        private readonly IHttpContextAccessor context;

        public AccessControl(IServiceProvider serviceProvider, UserManager<ApplicationUser> userManager, SignInManager<ApplicationUser> signInManager, IHttpContextAccessor context)
        {
            this.serviceProvider = serviceProvider;
            this.userManager = userManager;
            this.signInManager = signInManager;
            this.context = context;
        }

        /// <summary>
        /// Logs in and sets auth context
        /// </summary>
        public async Task<IAuthContext> Login(string username, string password, LoginOptions loginOptions = null)
        {
            IAuthContext authcontext = null;
            // An empty username or password skips the user store entirely, so the method returns
            // null without a lookup.
            var identityUser = string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) ? null : await userManager.FindByNameAsync(username).ConfigureAwait(false);

            if (identityUser != null)
            {
                // A full-system-access context finds the user whatever domain the current request
                // resolved to; the domain rule is applied separately below.
                using (var globalAccessDb = new CoreDbContext(AuthContext.FullSystemAccess))
                {
                    var user = globalAccessDb.Users.FirstOrDefault(m => m.ID == identityUser.UserId);
                    // An unknown id, a disabled user and a wrong password all fall through to a
                    // null result rather than an exception.
                    if (user != null && user.IsEnabled && await userManager.CheckPasswordAsync(identityUser, password).ConfigureAwait(false))
                    {
                        var resolvedDomain = serviceProvider.GetRequiredService<Users.Domain>();
                        // With no resolved Domain the comparison uses Guid.Empty, so only users
                        // whose DomainId is empty pass; a user in domain X is refused because X
                        // differs from Guid.Empty.
                        if (!IsDomainLoginAllowed(user.DomainId, resolvedDomain?.ID ?? Guid.Empty))
                        {
                            return null;
                        }
                        var principal = await signInManager.CreateUserPrincipalAsync(identityUser).ConfigureAwait(false);
                        // The claims SignInManager builds for the identity account are merged with
                        // the access-identity claims (Sid, access type, Name and an optional Uri).
                        ClaimsPrincipal payload = CreateClaimsPrincipal(identityUser.UserId, AccessType.User, principal.Claims);
                        authcontext = await Login(payload, loginOptions).ConfigureAwait(false);
                    }
                }
            }
            
            return authcontext;
        }        

        /// <summary>
        /// Builds the principal under IdentityConstants.ApplicationScheme, the same scheme
        /// Login(ClaimsPrincipal) signs in with; the authority comes from the request's Origin or
        /// Referer and may be null, in which case no Uri claim is added.
        /// </summary>
        public ClaimsPrincipal CreateClaimsPrincipal(Guid id, AccessType accessType, IEnumerable<Claim> combineExistingClaims = null)
        {
            var currentAuthority = this.GetAuthorityFromRequest();
            var accessIdentity = new AccessIdentity(id, accessType, currentAuthority);
            // Concat appends the two sets as they are; nothing is de-duplicated or replaced.
            var claims = combineExistingClaims != null ? combineExistingClaims.Concat(accessIdentity.AsClaims()) : accessIdentity.AsClaims();
            
            var identity = new ClaimsIdentity(claims, IdentityConstants.ApplicationScheme);
            var payload = new ClaimsPrincipal(identity);
            return payload;
        }
        
        /// <summary>
        /// Logs in and sets auth context
        /// </summary>
        public Task<IAuthContext> Login(Guid id, AccessType accessType, LoginOptions loginOptions = null)
        {
            // This overload checks no password or enabled state, so the caller must already have
            // verified the user; the claims come straight from the id and type.
            var payload = CreateClaimsPrincipal(id, accessType);
            return Login(payload, loginOptions);
        }

        /// <summary>
        /// Standard login for external Un/Pw Auth (IE oAuth)
        /// </summary>
        public async Task<IAuthContext> LoginExternal(Guid externalUserId, string name, string emailAddress, string defaultUserRoleName, bool isSysAdmin)
        {
            // defaultDomain.ID is read directly further down, so this route needs a Domain
            // resolved from DI.
            var defaultDomain = serviceProvider.GetRequiredService<Users.Domain>(); 
            using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
            {
                // System admins are searched across all domains and untracked, because their
                // update goes through an attached copy below; other users are searched only in the
                // default domain and are tracked, so their changes save directly.
                var user = (isSysAdmin ? db.Users.AsNoTracking() 
                    : db.Users.Where(m=> m.DomainId == defaultDomain.ID)).FirstOrDefault(m => m.EmailAddress == emailAddress);
                
                // If the named role does not exist, the fixed no-access role is used; the role is
                // applied only when a new user is created.
                var defaultRole = db.Roles.FirstOrDefault(m => m.Name == defaultUserRoleName) ?? FixedRoleProvider.Instance.NoAccessRole;

                //External User Id is used when no user matches the email.
                if (user == null && externalUserId != Guid.Empty)
                {
                    // This fallback lookup by external id has no domain filter for regular users,
                    // which is why the domain check follows.
                    user = (isSysAdmin ? db.Users.AsNoTracking() : db.Users).FirstOrDefault(m => m.ID == externalUserId);
                }

                // Admins skip the domain rule; regular users found in another domain are refused
                // here.
                if (user != null && !isSysAdmin)
                {
                    if (!IsDomainLoginAllowed(user.DomainId, defaultDomain?.ID ?? Guid.Empty))
                    {
                        throw new UnauthorizedAccessException(LocalizedText.AccessControl_UnauthorizedAccessException_DomainLoginNotPermitted);
                    }
                }
                
                var parsedFirstName = Classes.FullNameHelper.GetFirstName(name);
                var parsedLastName = Classes.FullNameHelper.GetLastName(name);

                // Saves below run under full access to the default domain; the admin branch
                // switches this to Guid.Empty.
                db.Auth = AuthContext.GetFullDomainAccess(defaultDomain.ID);

                if (user == null)
                {
                    // The ID is taken from externalUserId only when that id is non-empty;
                    // otherwise the entity keeps its own initial ID.
                    user = isSysAdmin ? new Users.SystemAdminUser() : new Users.User();
                    
                    if (externalUserId != Guid.Empty)
                    {
                        user.ID = externalUserId;
                    }
                    user.FirstName = parsedFirstName;
                    user.LastName = parsedLastName;
                    user.EmailAddress = emailAddress;
                    user.RoleId = defaultRole.ID;

                    db.Users.Add(user);
                }
                else
                {
                    // Name and email are overwritten from the external source on every login.
                    user.FirstName = parsedFirstName;
                    user.LastName = parsedLastName;
                    user.EmailAddress = emailAddress;

                    if (isSysAdmin)
                    {
                        // A JSON round-trip turns the untracked entity into a SystemAdminUser
                        // instance, which is attached and has only the three name and email fields
                        // marked as modified.
                        user = JsonConvert.DeserializeObject<Users.SystemAdminUser>(JsonConvert.SerializeObject(user));
                        db.Attach(user);
                        db.Entry(user).Property(m => m.FirstName).IsModified = true;
                        db.Entry(user).Property(m => m.LastName).IsModified = true;
                        db.Entry(user).Property(m => m.EmailAddress).IsModified = true;
                        db.Auth = AuthContext.GetFullDomainAccess(Guid.Empty);
                        // DomainId changes after Attach, so change detection in SaveChanges
                        // records it along with the three marked fields and the admin ends up with
                        // no domain.
                        if (user.DomainId != Guid.Empty)
                        {
                            user.DomainId = Guid.Empty;
                        }
                    }
                    else
                    {
                        // This is stricter than IsDomainLoginAllowed: with default domain D, a
                        // user whose DomainId is empty passes the earlier check, but Empty differs
                        // from D, so the login throws here.
                        if (user.DomainId != defaultDomain.ID)
                        {
                            throw new UnauthorizedAccessException(LocalizedText.AccessControl_UnauthorizedAccessException_DomainLoginNotPermitted);
                        }
                    }
                }
                // The identity account is matched by email, not by UserId.
                var identityUser = await userManager.FindByEmailAsync(user.EmailAddress).ConfigureAwait(false);
                if (identityUser == null)
                {
                    identityUser = new ApplicationUser()
                    {
                        Email = user.EmailAddress,
                        UserName = user.EmailAddress,
                        UserId = user.ID
                    };

                    // The account is created without a password, so CheckPasswordAsync in the
                    // username and password Login fails for it.
                    var result = await userManager.CreateAsync(identityUser).ConfigureAwait(false);

                    // Domain changes are saved only when the identity account was created or
                    // updated successfully, keeping both stores in step; on failure nothing is
                    // saved and sign-in is refused.
                    if (result.Succeeded)
                    { 
                        db.SaveChanges();
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Join("; ", result.Errors.Select(e => e.Description)));
                    }
                }
                else
                {
                    // When an existing identity account points at a different application user,
                    // for example one found by email under another id, it is relinked before the
                    // save.
                    if (identityUser.UserId != user.ID)
                    {
                        identityUser.UserId = user.ID;
                        var result = await userManager.UpdateAsync(identityUser).ConfigureAwait(false);
                        if (result.Succeeded)
                        {
                            db.SaveChanges();
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Join("; ", result.Errors.Select(e => e.Description)));
                        }
                    }
                    else
                    {
                        // A save is still needed because the name and email changes are pending.
                        db.SaveChanges();
                    }
                }
               
                // This check runs after the save, so a disabled user's profile is still updated
                // before sign-in is refused.
                if (!user.IsEnabled)
                {
                    throw new UnauthorizedAccessException(LocalizedText.AccessControl_UnauthorizedAccessException_UserIsDisabled);
                }

                // No LoginOptions are passed, so the defaults of a new LoginOptions apply.
                var payload = await Login(user.ID, AccessType.User).ConfigureAwait(false);
                return payload;
            }
        }

        public async Task Logout()
        {
            var httpContext = context?.HttpContext;
            // Without an HTTP context, such as outside a web request, the principal comes from the
            // scoped accessor instead.
            ClaimsPrincipal claimsPrincipal = httpContext != null ? httpContext.User : serviceProvider.GetRequiredService<ClaimsPrincipalAccessor>().ClaimsPrincipal;
            // The cookie is cleared first, then cached auth state for the principal read above,
            // and the accessor is emptied last so nothing later in the scope sees the old
            // principal.
            await this.signInManager.SignOutAsync().ConfigureAwait(false);
            AuthContext.Logout(claimsPrincipal);
            serviceProvider.GetRequiredService<ClaimsPrincipalAccessor>().ClaimsPrincipal = null;
        }

        /// <summary>
        /// Logs in and sets auth context
        /// </summary>
        internal async Task<IAuthContext> Login(ClaimsPrincipal principal, LoginOptions loginOptions = null)
        {
            //Reset auth since this is the final destination of all authenitcation mechanisms including refreshToken.
            AuthContext.Logout(principal);

            // A null options argument means the defaults of a new LoginOptions.
            if (loginOptions == null)
            {
                loginOptions = new LoginOptions();
            }

            // A cookie is issued only when sessions are enabled and an HTTP request with request
            // services exists; otherwise the sign-in lives only in the scoped accessor.
            if (loginOptions.IsSessionEnabled && context.HttpContext != null && context.HttpContext.RequestServices != null)
            {
                // A null OverrideSessionDateExpiry leaves ExpiresUtc unset, so the cookie
                // handler's configured lifetime applies.
                var authenticationProperties = new Microsoft.AspNetCore.Authentication.AuthenticationProperties()
                {
                    IsPersistent = true,
                    ExpiresUtc = loginOptions.OverrideSessionDateExpiry
                };
                await context.HttpContext.SignInAsync(IdentityConstants.ApplicationScheme, principal, authenticationProperties).ConfigureAwait(false);
            }

            // The principal is stored before IAuthContext is resolved from the same provider, so a
            // context built from the accessor at that point sees the new principal.
            var accessor = serviceProvider.GetService<ClaimsPrincipalAccessor>();
            accessor.ClaimsPrincipal = principal;
            var payload = serviceProvider.GetService<IAuthContext>();
            return payload;            
        }

        /// <summary>
        /// Inspects Request for Origin header or subdomain. If none then logs in as default domain. Each request needs to be authenitcated again in order to validate the domain.
        /// If the user - domain doesn't match the request, this will revert to the user on the default domain.
        /// </summary>
        private string GetAuthorityFromRequest()
        {
            // Stays null when there is no usable origin or when the origin names the same host as
            // the request, so AccessIdentity then gets no authority.
            string requestDomain = null;

            //Get Host from Request Origin or Referer
            var hostname = context?.HttpContext?.Request?.Host.ToString();
            var originValue = context?.HttpContext?.Request?.Headers[Microsoft.Net.Http.Headers.HeaderNames.Origin];
            // Referer is the fallback when Origin is missing; it may carry a path, but only the
            // scheme and authority are kept below.
            if (string.IsNullOrEmpty(originValue.ToString()))
            {
                originValue = context?.HttpContext?.Request?.Headers[Microsoft.Net.Http.Headers.HeaderNames.Referer];
            }
            // With no HttpContext the null chain gives an empty string, so the method returns null
            // rather than throwing.
            var originstring = originValue.ToString().TrimEnd('/');

            if (!string.IsNullOrEmpty(originstring) && Uri.IsWellFormedUriString(originstring, UriKind.Absolute))
            {
                var uri = new Uri(originstring);
                if (!string.Equals(hostname, uri.Authority))
                {
                    requestDomain = uri.Scheme + "://" + uri.Authority;
                }
            }

            return requestDomain;
        }


        /// <summary>
        /// Validates domain-restricted logins. Users with an empty DomainId are always allowed.
        /// </summary>
        internal static bool IsDomainLoginAllowed(Guid userDomainId, Guid resolvedDomainId) =>
            userDomainId == Guid.Empty || userDomainId == resolvedDomainId;
        
    }
}
