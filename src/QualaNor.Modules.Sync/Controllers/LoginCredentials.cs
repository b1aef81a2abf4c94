namespace QualaNor.Core.Sync.Helpers
{
    /// <summary>
    /// The user name and password used to sign in to the sync host.
    /// </summary>
    public class LoginCredentials
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
    }
}
