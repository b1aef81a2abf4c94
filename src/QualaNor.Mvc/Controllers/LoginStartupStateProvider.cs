using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Tells the sign-in page what state the system is in: whether its first administrator exists
    /// and whether the licence must be entered after signing in.
    /// </summary>
    public class LoginStartupStateProvider
    {
        private readonly ILicenseHelper licenseHelper;

        public LoginStartupStateProvider(ILicenseHelper licenseHelper)
        {
            this.licenseHelper = licenseHelper;
        }

        /// <summary>
        /// True once a system administrator that is not deleted exists.
        /// </summary>
        public bool IsSystemConfigured()
        {
            using var db = new CoreDbContext(AuthContext.FullSystemAccess);
            return db.Users.OfType<SystemAdminUser>().Any(m => !m.IsDeleted);
        }

        /// <summary>
        /// True while the licence is missing, invalid or expired.
        /// </summary>
        public bool ShouldRedirectToLicenseAfterLogin()
        {
            var license = licenseHelper.GetLicense() ?? LicenseInfo.None;
            return license.IsLicenseInvalidOrExpired();
        }
    }
}
