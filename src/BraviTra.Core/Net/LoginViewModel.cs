using BraviTra.Core.Json.Attributes;

namespace BraviTra.Core.Net;

/// <summary>
/// For login data when no user is setup
/// </summary>
public class LoginViewModel
{
    /// <summary>
    /// SyncHostUri is the only login field without SensitiveData.
    /// </summary>
    public string SyncHostUri { get; set; }
    [SensitiveData]
    public string Username { get; set; }
    [SensitiveData]
    public string Password { get; set; }
}
