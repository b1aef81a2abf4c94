namespace QualaNor.Mvc.Models;

/// <summary>
/// The signed-in user as the browser and the BraviTra client see it.
/// </summary>
public class UserDetailsViewModel
{
    public string Username { get; set; }

    public string Domain { get; set; }

    public Guid? DomainId { get; set; }

    public string Customer { get; set; }

    public Guid? CustomerId { get; set; }

    public string Facility { get; set; }

    public Guid? FacilityId { get; set; }

    public string AuthenticationType { get; set; }

    public string Role { get; set; }

    /// <summary>
    /// Where the browser goes after signing in, when it must not go to the start page.
    /// </summary>
    public string StartupRedirectUrl { get; set; }
}
