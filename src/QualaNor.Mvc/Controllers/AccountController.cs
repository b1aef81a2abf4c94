/*
 * Handles sign-in, sign-out, access-token issuing and first-run administrator setup for the web
 * client, returning view models, API responses or redirects. Password and token logins go through
 * the injected AccessControl, and each successful login swaps the controller's authContext and db
 * so that later calls in the same request act as the new identity. Tokens are created and saved
 * through TokenControl's own context, while user records live in CoreDbContext and passwords in
 * ASP.NET Core Identity through UserManager. The admin reset and first-admin creation run inside
 * an EF Core execution strategy with an explicit transaction, and report failures through an
 * ApiResponse rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Identity;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

using Sylenix.CS.Universal.Classes;
using Sylenix.Linq;
using Sylenix.Mvc.Builders;

using QualaNor.Core;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Mvc.Models;
using Microsoft.AspNetCore.Authorization;
using QualaNor.Authentication;
using Microsoft.AspNetCore.Http.Extensions;
using System.Security.Claims;
using QualaNor.Observable.Models;
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.Validation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QualaNor.Mvc.Services;
using QualaNor.Mvc.Security;
using QualaNor.Modules.Sync.Controllers;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// MVC controller whose actions share per-request state: Login replaces authContext and db, and
    /// GetUserViewModel, GenerateAccessToken(model) and CreateAdminUser rely on that replacement
    /// having happened first.
    /// </summary>
    public class AccountController : Controller
    {
        /// <summary>
        /// Starts as the injected caller context and is overwritten by Login, so any read after a
        /// login sees the newly signed-in identity.
        /// </summary>
        private IAuthContext authContext;
        private IServiceProvider serviceProvider;
        /// <summary>
        /// Swapped by Login for a context built from the new authContext; until then queries run
        /// under the injected caller's access.
        /// </summary>
        private CoreDbContext db;
        private readonly DomainDbContext domainDb;
        private readonly TokenControl tokenControl;
        private readonly AccessControl accessControl;
        private readonly UserManager<ApplicationUser> userManager;
        private readonly IdentityDbContext identityDb;
        private readonly IOptions<SecurityOptions> securityOptions;
        private readonly IOptions<ExternalAuthenticationOptions> externalOptions;
        private readonly ILicenseHelper licenseHelper;
        private readonly LoginStartupStateProvider loginStartupStateProvider;

        public AccountController(
            IServiceProvider serviceProvider,
            IAuthContext authcontext,
            CoreDbContext db,
            TokenControl tokenControl,
            AccessControl accessControl,
            UserManager<ApplicationUser> userManager,
            DomainDbContext domainDb,
            IdentityDbContext identityDb,
            IOptions<SecurityOptions> securityOptions,
            IOptions<ExternalAuthenticationOptions> externalOptions,
            ILicenseHelper licenseHelper,
            LoginStartupStateProvider loginStartupStateProvider)
        {
            this.serviceProvider = serviceProvider;
            this.db = db;
            this.authContext = authcontext;
            this.tokenControl = tokenControl;
            this.accessControl = accessControl;
            this.userManager = userManager;
            this.domainDb = domainDb;
            this.identityDb = identityDb;
            this.securityOptions = securityOptions;
            this.externalOptions = externalOptions;
            this.licenseHelper = licenseHelper;
            this.loginStartupStateProvider = loginStartupStateProvider;
        }

        /// <summary>
        /// Resolves the logger through LogHelper on each access instead of caching it in a field.
        /// </summary>
        private static ILogger log { get { return Sylenix.Logging.LogHelper.GetLogger<AccountController>(); } }

        /// <summary>
        /// Challenge an external login request to Active Directory
        /// </summary>
        public ActionResult SignInExternal()
        {
            // Sends the browser to the OpenID Connect provider; after a successful external
            // sign-in the handler returns the user to the site root "/".
            return Challenge(new AuthenticationProperties { RedirectUri = "/" }, OpenIdConnectDefaults.AuthenticationScheme);
        }

        public ActionResult AccessDenied()
        {
            // Tells the shared view to render with the non-SPA layout, because this page is served
            // outside the single-page shell.
            ViewData["Layout"] = "_NonSpaLayout";
            return View("~/Views/SinglePage/AccessDenied.cshtml");
        }

        /// <summary>
        /// Exposes a token validation method to be called via a Http GET request
        /// </summary>
        [HttpGet]
        [EnableCors("LOGIN_POLICY")]
        public async Task<IActionResult> Token(string token)
        {
            // Validating the token also signs the caller in, so the redirect lands on an
            // authenticated page.
            Uri redirectUri = await ValidateToken(token).ConfigureAwait(false);
            return new RedirectResult(redirectUri.OriginalString); 
        }


        /// <summary>
        /// Exposes a token validation method to be called via a Http POST request
        /// </summary>
        [HttpPost]
        [EnableCors("LOGIN_POLICY")]
        public Task<ApiResponse<Uri>> ValidateToken() => ApiResponseBuilder.Create(async () =>
        {
            // The token arrives as the JSON body rather than as a query value, and the builder
            // wraps the resulting redirect Uri in an ApiResponse.
            string token = this.Request.FromBody<string>();
            return await this.ValidateToken(token).ConfigureAwait(false);
        });

        /// <summary>
        /// Created an access token with reader permissions, that will be valid for an indefinite amount of time.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public string GenerateReaderAccessToken(string tokenName, Guid? zoneId)
        {
            // The issued token carries the fixed BraviTraClientRole, whatever the caller's own
            // role is.
            return GenerateAccessToken(tokenName, FixedRoleProvider.Instance.BraviTraClientRole);
        }

        /// <summary>
        /// Created an access token with full admin permissions, that will be valid for an indefinite amount of time.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public string GenerateSyncAccessToken(string tokenName)
        {
            return GenerateAccessToken(tokenName, FixedRoleProvider.Instance.AdminRole);
        }

        /// <summary>
        /// Builds a token through TokenControl, stamps it with the given role and display name,
        /// saves it and returns its string form; the token context is disposed when the method
        /// exits.
        /// </summary>
        private string GenerateAccessToken(string tokenName, Role role)
        {
            // The token context is derived from db.Auth, so after a Login it reflects the newly
            // signed-in identity.
            using var tokenDb = tokenControl.GetTokenContext(db.Auth);
            AccessToken token = tokenControl.GenerateAccessToken(tokenDb, null);
            token.RoleId = role.ID;
            token.Name = tokenName;
            tokenDb.AccessTokens.Add(token);
            tokenDb.SaveChanges();
            return token.Token;
        }

        /// <summary>
        /// Created an access token with the same permissions as the requester, that will be valid for an indefinite amount of time.
        /// </summary>
        [HttpPost]
        [EnableCors("LOGIN_POLICY")]
        public async Task<ActionResult> GenerateAccessToken(AccessTokenRequestModel model)
        {
            // Authenticates with the submitted credentials first; this replaces authContext and
            // db, so the role lookup below uses the identity that just logged in.
            var result = await Login(model).ConfigureAwait(false);
            if (result != null)
            {
                // A logged-in context with no role cannot be mapped to permissions, so the request
                // fails instead of issuing a token with no role.
                if (!authContext.RoleId.HasValue) { throw new NullReferenceException("Cannot generate an access token when there is no role."); }
                // First throws if the role id matches no row that the new db context can see.
                Role role = db.Roles.First(m => m.ID == authContext.RoleId.Value);
                var tokenString = GenerateAccessToken(model.TokenName, role);

                // The raw token is returned as plain text with status 200 so scripts can read it
                // directly.
                return new ContentResult()
                {
                    Content = tokenString,
                    ContentType = "text/plain",
                    StatusCode = 200,
                };
            }
            else
            {
                // Login returned null, meaning the credentials were rejected, so no token is
                // issued.
                return new UnauthorizedResult();
            }
        }

        /// <summary>
        /// Log the user in.
        /// </summary>
        [HttpPost]
        [EnableCors("LOGIN_POLICY")]
        public async Task<UserDetailsViewModel> Login(LoginViewModel model)
        {
            UserDetailsViewModel result = null;
            AccessControl accessControl = this.accessControl;
            // Ends any existing session first, so a failed login never leaves the previous
            // identity signed in.
            await accessControl.Logout().ConfigureAwait(false);
            var authContext = await accessControl.Login(model.Username, model.Password, default(LoginOptions)).ConfigureAwait(false);
            // The field is assigned even when login fails, which leaves authContext null for the
            // rest of this request.
            this.authContext = authContext;
            if (authContext != null)
            {
                // Rebuilds the data context under the new identity so GetUserViewModel reads
                // entities the user may see.
                this.db = new CoreDbContext(authContext);
                result = GetUserViewModel();
            }
            return result;
        }

        [HttpPost]
        public bool IsSystemConfigured()
        {
            // Reports whether first-run setup has happened; CreateAdminUser refuses to run once
            // this is true and ValidateResetKey only checks keys when it is true.
            return loginStartupStateProvider.IsSystemConfigured();
        }

        [HttpGet]
        public ActionResult ResetAdminAccount()
        {
            // Shows the form for uploading or pasting a reset key.
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> ResetAdminAccount(string licenseKey = null, List<IFormFile> files = null)
        {
            // The reset only runs when the key check marks the response successful; otherwise the
            // view gets the validation message.
            var result = ValidateResetKey(licenseKey, files);
            if (result.Successful)
            {
                try
                {
                    // Reset users are moved into the default domain that is registered in the
                    // service container.
                    var defaultDomain = serviceProvider.GetRequiredService<Domain>();

                    // EF Core requires a user-started transaction to run inside the execution
                    // strategy, so that a retrying strategy can replay the whole block as one
                    // unit.
                    await this.db.Database.CreateExecutionStrategy().ExecuteAsync(async () =>
                    {
                        // Full system access is needed because the users being reset sit outside
                        // every domain.
                        using (CoreDbContext globalAccessDb = new CoreDbContext(QualaNor.Core.Authentication.AuthContext.FullSystemAccess))
                        {
                            using (var coreDbTransaction = globalAccessDb.Database.BeginTransaction())
                            {
                                // Selects users whose DomainId is Guid.Empty; each is
                                // soft-deleted, stamped with the UTC time and given the default
                                // domain's id.
                                var users = globalAccessDb.Users.Where(m => m.DomainId == System.Guid.Empty).ToList();
                                try
                                {
                                    foreach (User user in users)
                                    {
                                        user.IsDeleted = true;
                                        user.DateDeleted = DateTime.UtcNow;
                                        user.DomainId = defaultDomain.ID;
                                    }

                                    // Core changes are saved inside the transaction before the
                                    // identity accounts are removed, so a later failure can still
                                    // roll them back.
                                    globalAccessDb.SaveChanges();
                                    foreach (var user in users)
                                    {
                                        var eidentityUser = identityDb.Users.FirstOrDefault(m => m.UserId == user.ID);
                                        if (eidentityUser != null)
                                        {
                                            // Identity accounts are matched to core users through
                                            // UserId and deleted through UserManager; a user
                                            // without an identity row is skipped.
                                            var result2 = await userManager.DeleteAsync(eidentityUser).ConfigureAwait(false);
                                            // The error descriptions are joined into the message,
                                            // and throwing hands control to the catch so the core
                                            // transaction rolls back.
                                            if (!result2.Succeeded) { result.Message = result2.Errors?.Select(m => m.Description).StringJoin(" "); throw new InvalidOperationException("Unable to remove user account."); }
                                        }
                                    }

                                    // Commits only after every matching identity account is gone.
                                    coreDbTransaction.Commit();
                                    Logout();
                                }
                                catch (Exception)
                                {
                                    // Rolls back the soft deletes and rethrows, so the outer catch
                                    // records the failure on the result.
                                    coreDbTransaction.Rollback();
                                    throw;
                                }
                            }
                        }
                    }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The exception is recorded on the response, which the view renders in place
                    // of an error page.
                    result.OnException(ex);
                }
            }
            return View(result);
        }

        /// <summary>
        /// Checks a reset key only when the installed license is valid and the system is
        /// configured; in any other state it returns the new response untouched.
        /// </summary>
        private ApiResponse ValidateResetKey(string licenseKey = null, List<IFormFile> files = null)
        {
            ApiResponse result = new ApiResponse();
            var existingLicense = licenseHelper.GetLicense();

            if (existingLicense.IsValid && IsSystemConfigured())
            {
                // With no key typed in, the first uploaded file is read as text and used as the
                // key; the files parameter itself is not read.
                if (licenseKey == null && this.Request.Form.Files.Any())
                {
                    using (Stream stream = this.Request.Form.Files.FirstOrDefault().OpenReadStream())
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            licenseKey = streamReader.ReadToEnd();
                        }
                    }
                }

                // An unparsable key fails with the invalid-key message.
                if (LicenseHelper.TryParse(licenseKey, out LicenseInfo testLicense))
                {
                    if (!existingLicense.IsValid)
                    {
                        result.Successful = false;
                        result.Message = string.Join(Environment.NewLine, existingLicense.ValidationErrors);
                    }
                    else if (existingLicense.Expires.ToUniversalTime() < DateTime.UtcNow)
                    {
                        result.Successful = false;
                        result.Message = Resources.LocalizedText.Account_ResetAdminAccount_ResetKeyExpired;
                    }
                    else if (!testLicense.LicensedTo.Equals(existingLicense.Signature))
                    {
                        result.Successful = false;
                        result.Message = Resources.LocalizedText.Account_ResetAdminAccount_InvalidResetKey;
                    }
                    else
                    {
                        result.Successful = true;
                    }
                }
                else
                {
                    result.Successful = false;
                    result.Message = Resources.LocalizedText.Account_ResetAdminAccount_InvalidResetKey;
                }
            }

            return result;
        }

        /// <summary>
        /// Create the first system administrator and log in as that user.
        /// </summary>
        [HttpPost]
        public async Task<ApiResponse> CreateAdminUser(LoginViewModel model)
        {
            ApiResponse result = new ApiResponse();

            try
            {
                if (IsSystemConfigured())
                {
                    // Once the system is configured a second bootstrap admin is refused; the
                    // ValidationException is caught below and recorded on the result.
                    throw new ValidationException(QualaNor.Core.Resources.LocalizedText.CoreDbContext_Exception_DuplicateAdmin);
                }

                var defaultDomain = serviceProvider.GetRequiredService<Domain>();
                await this.db.Database.CreateExecutionStrategy().ExecuteAsync(async () =>
                {
                    // The context is limited to full access within the default domain, so the new
                    // admin is created inside that domain.
                    using (CoreDbContext domainAccessDb = new CoreDbContext(QualaNor.Core.Authentication.AuthContext.GetFullDomainAccess(defaultDomain.ID)))
                    using (var coreDbTransaction = domainAccessDb.Database.BeginTransaction())
                    {
                        try
                        {
                            SystemAdminUser user = new SystemAdminUser() { Customer = null, Facility = null };
                            #pragma warning disable CS0618 // Type or member is obsolete
                            // The login username doubles as the email address and, below, as the
                            // Identity user name, so signing in by username finds the account.
                            user.EmailAddress = model.Username;
                            #pragma warning restore CS0618 // Type or member is obsolete
                            user.FirstName = "Admin";
                            user.LastName = "";
                            user.CellPhoneNumber = "";
                            user.RoleId = FixedRoleProvider.Instance.AdminRole.ID;


                            domainAccessDb.Add(user);
                            domainAccessDb.SaveChanges();

                            ApplicationUser identityUser = new ApplicationUser();
                            identityUser.Email = user.EmailAddress;
                            identityUser.UserName = user.EmailAddress;
                            // Links the Identity account to the core user through the id set on
                            // the saved user row.
                            identityUser.UserId = user.ID;

                            this.db.SaveChanges();

                            var identResult = await userManager.CreateAsync(identityUser, model.Password).ConfigureAwait(false);
                            // If Identity rejects the password or name, the core user insert is
                            // rolled back and Successful is left as it was, with the errors in
                            // Message.
                            if (!identResult.Succeeded)
                            {
                                result.Message = identResult.Errors?.Select(m => m.Description).StringJoin(" ");
                                coreDbTransaction.Rollback();
                                return;
                            }
                            coreDbTransaction.Commit();

                            // Signs in with the same credentials so the caller is logged in as the
                            // new admin; Successful is true only if that login returned user
                            // details.
                            result.Data = await this.Login(model).ConfigureAwait(false);
                            result.Successful = (result.Data != null);
                        }
                        catch (Exception)
                        {
                            // Any exception undoes the core insert before being rethrown to the
                            // outer catch.
                            coreDbTransaction.Rollback();
                            throw;
                        }
                    }
                }).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                result.OnException(ex);
            }

            return result;
        }

        /// <summary>
        /// Log yourself out.
        /// </summary>
        [HttpPost]
        public async Task<ApiResponse<string>> Logout()
        {
            // Ends the local session and, when external authentication is set up, gives the client
            // the provider's sign-out URL to visit next.
            var response = new ApiResponse<string>();
            AccessControl accessControl = this.accessControl;
            await accessControl.Logout().ConfigureAwait(false);
            // An external logout URL is offered only when security options are present, the mode
            // is not None and external options exist.
            if (securityOptions.Value != null && securityOptions.Value.AuthenticationMode != SecurityAuthenticationMode.None && externalOptions.Value != null)
            {
                // LogoutUri must parse as an absolute URI; for example, "signout" alone fails and
                // Data stays null.
                if (System.Uri.TryCreate(externalOptions.Value.LogoutUri, UriKind.Absolute, out Uri logoutUri))
                {
                    response.Data = logoutUri.AbsoluteUri;
                }
            }
            // Set on every path that gets here, whether or not a logout URL was found.
            response.Successful = true;
            return response;
        }

        /// <summary>
        /// Get the details of the logged in user.
        /// </summary>
        [HttpPost]
        public UserDetailsViewModel GetUserDetails()
        {
            UserDetailsViewModel result = null;
            // Returns null for anonymous requests and for callers whose context equals NoAccess,
            // instead of throwing.
            if (User.Identity != null && User.Identity.IsAuthenticated && !authContext.Equals(AuthContext.NoAccess))
            {
                result = GetUserViewModel();
            }
            return result;
        }

        /// <summary>
        /// Change the password of the logged in user.
        /// </summary>
        [Authorize]
        [HttpPost]
        public async Task<ApiResponse> ChangePassword(ChangePasswordViewModel viewmodel)
        {
            ApiResponse response = new ApiResponse();
            try
            {
                // Full system access is used to find the caller's core user record by
                // authContext.Id, whatever the caller's own scope.
                using (CoreDbContext dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
                {
                    // Single throws when no record or more than one matches; the exception is
                    // recorded on the response.
                    User dbEntity = dbContext.Users.Single(m => m.ID == authContext.Id);
                    ApplicationUser identityUser = userManager.Users.First(m => m.UserId == dbEntity.ID);
                    var result = await userManager.ChangePasswordAsync(identityUser, viewmodel.OldPassword, viewmodel.NewPassword).ConfigureAwait(false);
                    response.Successful = result.Succeeded;
                    // Identity's error descriptions are joined with spaces, which gives an empty
                    // message when the change succeeds.
                    response.Message = string.Join(" ", result.Errors.Select(m => m.Description));
                }
            }
            catch (Exception ex)
            {
                response.OnException(ex);
            }
            return response;
        }

        [HttpPost()]
        [Authorize]
        public ApiResponse<ScopedModule[]> GetUserModules() => Sylenix.Mvc.Builders.ApiResponseBuilder.Create(() =>
        {
            // The modules come from db, so they are scoped by the caller's access context.
            return db.ScopedModules.ToArray();
        });

        /// <summary>
        /// Validates the access token and logs in with it.
        /// </summary>
        /// <param name="token">valid AccessToken</param>
        /// <returns>HTTP redirect URL combining request's host, default URL, and optional override URL.</returns>
        private async Task<Uri> ValidateToken(string token)
        {
            // Resolves the token through TokenControl, then signs in as that token with
            // AccessType.Token, using the token's expiry as the session expiry.
            AccessToken accessToken = this.tokenControl.ValidateToken(token);
            LoginOptions options = new LoginOptions {
                // Token expiration should always be specified. If not, use a very distant date.
                OverrideSessionDateExpiry = accessToken.DateExpires ?? DateTimeOffset.MaxValue.AddDays(-1)
            };
            await this.accessControl.Login(accessToken.ID, AccessType.Token, options).ConfigureAwait(false);
            // Rebuilt from the encoded request URL so that only scheme, user info, host and port
            // are kept as the base.
            Uri requestHost = new Uri(Microsoft.AspNetCore.Http.Extensions.UriHelper.GetEncodedUrl(Request), UriKind.Absolute);
            // Leave behind all but scheme, host, port
            String authority = requestHost.GetComponents(UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host | UriComponents.StrongPort, UriFormat.Unescaped);
            Uri baseUri = new Uri(authority);
            // The default path includes any application path base, for example "/app/".
            string defaultUrl = Url.Content("~/");
            string overrideUrl = accessToken.URL ?? string.Empty;
            string redirectPath;
            // If override URL is empty, redirect to default UI URL; otherwise redirect to override URL
            if (String.IsNullOrEmpty(overrideUrl))
            {
                redirectPath = defaultUrl;
            }
            else
            {
                // Fragment or query overrides are appended as they are; path overrides lose a
                // leading slash. With base "/app/", "#/reports" gives "/app/#/reports" and
                // "/reports" gives "/app/reports".
                redirectPath = (overrideUrl.StartsWith("#") || overrideUrl.StartsWith("?")) ? defaultUrl + overrideUrl : defaultUrl + overrideUrl.TrimStart('/');
            }
            var redirectUri = new Uri(baseUri, redirectPath);
            return redirectUri;
        }

        // HELPERS

        private UserDetailsViewModel GetUserViewModel()
        {
            var domain = authContext.DomainId.HasValue ? domainDb.Domains.Find(authContext.DomainId) : null;
            var facility = authContext.FacilityId.HasValue ? db.Facilities.Find(authContext.FacilityId) : null;
            // A facility's own customer takes precedence; the context's CustomerId is looked up
            // only when no facility customer was found.
            var customer = facility?.Customer ?? (authContext.CustomerId.HasValue ? db.Customers.Find(authContext.CustomerId) : null);

            // System admins get a fixed label; otherwise the role's name, or null when RoleId is
            // missing or matches no row.
            var role = authContext.IsSystemAdmin ? "System Administrator" : db.Roles.Find(authContext.RoleId)?.Name;

            // Username is lowercased and only set for user logins, so token sessions report null;
            // StartupRedirectUrl points at the license page only when the provider asks for it.
            var result = new UserDetailsViewModel
            {
                Username = authContext.AccessType == AccessType.User ? (authContext.Name ?? "").ToLower() : null,
                Domain = domain?.Name,
                DomainId = authContext.DomainId,
                Customer = customer?.Name,
                CustomerId = authContext.CustomerId,
                Facility = facility?.Name,
                FacilityId = authContext.FacilityId,
                AuthenticationType = authContext.AccessType.ToString(),
                Role = role,
                StartupRedirectUrl = loginStartupStateProvider.ShouldRedirectToLicenseAfterLogin() ? this.Url.Content("~/License") : null
            };

            return result;
        }
    }
}
