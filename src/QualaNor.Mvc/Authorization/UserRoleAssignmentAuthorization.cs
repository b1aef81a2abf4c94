/*
 * Decides which role ID a new or edited user ends up with, given the caller's auth context. Both
 * entry points delegate to one check that throws SecurityException when the caller may not grant
 * the requested role. Admins are system admins or holders of the fixed admin role.
 */
using System.Linq;
using System.Security;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Resources;

namespace QualaNor.Mvc.Authorization
{
	public static class UserRoleAssignmentAuthorization
	{
		public static System.Guid GetRoleIdForNewUser(IAuthContext authContext, System.Guid requestedRoleId)
		{
			if (!CanAssignRoles(authContext))
			{
				// A caller without role-assignment rights still creates the user, just with the
				// no-access role, instead of failing.
				return FixedRoleProvider.Instance.NoAccessRole.ID;
			}
			EnsureCanAssignRole(authContext, requestedRoleId);
			return requestedRoleId;
		}

		public static System.Guid GetRoleIdForExistingUser(IAuthContext authContext, System.Guid currentRoleId, System.Guid requestedRoleId)
		{
			// An unchanged role skips every permission check, so any caller can save a user
			// without touching its role.
			if (currentRoleId == requestedRoleId)
			{
				return currentRoleId;
			}
			EnsureCanAssignRole(authContext, requestedRoleId);
			return requestedRoleId;
		}

		public static bool CanAssignRoles(IAuthContext authContext)
		{
			if (!IsAdmin(authContext))
			{
				// Null capabilities count as none.
				return authContext.Capabilities?.Any((ICapability m) => m.Name == typeof(Capabilities.User.CanAssignRolesCapability).FullName) ?? false;
			}
			return true;
		}

		private static void EnsureCanAssignRole(IAuthContext authContext, System.Guid requestedRoleId)
		{
			// Holding the capability lets a non-admin grant any role except the admin role.
			if (!CanAssignRoles(authContext) || (requestedRoleId == FixedRoleProvider.Instance.AdminRole.ID && !IsAdmin(authContext)))
			{
				throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermission);
			}
		}

		private static bool IsAdmin(IAuthContext authContext)
		{
			if (!authContext.IsSystemAdmin)
			{
				return authContext.RoleId == FixedRoleProvider.Instance.AdminRole.ID;
			}
			return true;
		}
	}
}
