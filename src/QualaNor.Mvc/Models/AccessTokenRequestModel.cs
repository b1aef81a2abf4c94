using QualaNor.Modules.Sync.Controllers;

namespace QualaNor.Mvc.Models;

/// <summary>
/// The credentials to sign in with and the name of the access token to make for that user.
/// </summary>
public class AccessTokenRequestModel : LoginViewModel
{
    public string TokenName { get; set; }
}
