using BraviTra.Core.Json.Attributes;

namespace BraviTra.Core.Net;

/// <summary>
/// For simple user login
/// </summary>
public class SimpleLoginModel
{
    /// <summary>
    /// Both credentials are marked SensitiveData.
    /// </summary>
    [SensitiveData]
    public string Username { get; set; }
    [SensitiveData]
    public string Password { get; set; }
}
