namespace QualaNor.Mvc.Security;

public class SecurityOptions
{
    /// <summary>
    /// Configuration section name these options bind from.
    /// </summary>
    public const string OptionsName = "Security";

    public SecurityAuthenticationMode AuthenticationMode { get; set; }
}

public enum SecurityAuthenticationMode
{
    /// <summary>
    /// Users sign in with the accounts held here only.
    /// </summary>
    None,

    /// <summary>
    /// Users sign in with the accounts held here or through the external (OpenID Connect)
    /// provider; a user without a password can only use the external sign-in.
    /// </summary>
    Default,
}

public class ExternalAuthenticationOptions
{
    /// <summary>
    /// Configuration section name these options bind from.
    /// </summary>
    public const string OptionsName = "ExternalAuthentication";

    /// <summary>
    /// Where the browser goes after logging out, to end the session at the external provider too.
    /// </summary>
    public string? LogoutUri { get; set; }
}
