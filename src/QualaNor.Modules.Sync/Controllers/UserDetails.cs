namespace QualaNor.Core.Sync.Helpers
{
    /// <summary>
    /// The sync host's answer to a sign-in: the user and the scope it belongs to.
    /// </summary>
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
}
