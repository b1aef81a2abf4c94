/*
 * Holds a user's name, customer, facility, domain and authentication type, with their IDs.
 */
namespace BraviTra.Core.Net;

public class UserDetails
{
	public string? Username { get; set; }
	public string? Customer { get; set; }
	public Guid? CustomerId { get; set; }
	public string? Facility { get; set; }
	public Guid? FacilityId { get; set; }
	public string? AuthenticationType { get; set; }
	public Guid? DomainId { get; set; }
}
