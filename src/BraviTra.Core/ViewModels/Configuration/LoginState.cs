/*
 * Login progress states; None is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Configuration
{
    public enum LoginState
    {
        None,
        LoggingIn,
        LogInFailed,
        LoggedIn,
    }
}
