/*
 * Creates dependency injection scopes whose IAuthContextAccessor already holds an auth context,
 * either one passed in or one built for a user ID. The caller owns each returned scope and must
 * dispose it. Each method needs IAuthContextAccessor to be registered, because the result of
 * GetService is used without a null check.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Identity;
using System.Security.Claims;
using System.Threading;
using QualaNor.Core.DbModels;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;

namespace QualaNor.Core.Extensions
{
	public static class ServiceScopeFactoryExtensions
	{
		/// <summary>
		/// Throws for a null context before any scope is created.
		/// </summary>
		public static IServiceScope CreateAuthScope(this IServiceScopeFactory serviceScopeFactory, IAuthContext authContext)
		{
			if (authContext == null) throw new ArgumentNullException(nameof(authContext), "Authentication context cannot be null.");

			IServiceScope serviceScope = serviceScopeFactory.CreateScope();
			IAuthContextAccessor authContextAccessor = serviceScope.ServiceProvider.GetService<IAuthContextAccessor>();
			authContextAccessor.AuthContext = authContext;

			return serviceScope;
		}

		public static IServiceScope CreateUserAuthScope(this IServiceScopeFactory serviceScopeFactory, User user)
		{
			if (user == null) throw new ArgumentNullException(nameof(user), "User cannot be null.");

			// Delegates to the Guid overload, so an empty user ID still throws there.
			IServiceScope serviceScope = serviceScopeFactory.CreateUserAuthScope(user.ID);
			return serviceScope;
		}

		public static IServiceScope CreateUserAuthScope(this IServiceScopeFactory serviceScopeFactory, Guid userId)
		{
			// The user is given the DeviceUser access type with "localhost" as the host value.
			if (userId == Guid.Empty) throw new ArgumentException("User ID cannot be empty.", nameof(userId));

			IServiceScope serviceScope = serviceScopeFactory.CreateScope();
			var accessIdentity = new AccessIdentity(userId, AccessType.DeviceUser, "localhost");
			IEnumerable<Claim> tenantIdentityClaims = accessIdentity.AsClaims();
			var claimsIdentity = new ClaimsIdentity(tenantIdentityClaims, IdentityConstants.ApplicationScheme);
			GenericPrincipal principal = new GenericPrincipal(claimsIdentity, null);
			// Sets the principal on the calling thread, not just in the scope, and the principal
			// stays there after the scope is disposed.
			Thread.CurrentPrincipal = principal;

			// The context is built from the principal with the new scope's services.
			IAuthContext authContext = AuthContext.GetAuthContext(serviceScope.ServiceProvider, principal);
			IAuthContextAccessor authContextAccessor = serviceScope.ServiceProvider.GetService<IAuthContextAccessor>();
			authContextAccessor.AuthContext = authContext;

			return serviceScope;
		}
	}
}
