/*
 * Server-side identity of the signed-in user. The customer and facility IDs are nullable, while
 * the domain ID is always present.
 */
namespace BraviTra.Core.ViewModels.Server.Responses
{
    using System;

    public class UserDetailsViewModel
    {
        public string Username { get; set; }

        public string Domain { get; set; }

        public Guid DomainId { get; set; }

        public string Customer { get; set; }

        public Guid? CustomerId { get; set; }

        public string Facility { get; set; }

        public Guid? FacilityId { get; set; }

        public string AuthenticationType { get; set; }
    }
}
