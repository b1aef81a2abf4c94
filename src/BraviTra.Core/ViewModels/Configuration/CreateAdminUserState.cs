/*
 * States for creating the admin user; None is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Configuration
{
    public enum CreateAdminUserState
    {
        None,
        Creating,
        CreateAdminUserFailed,
        CreatedAndLoggedIn,
    }
}
