/*
 * Extends the ASP.NET Identity user with UserId, which links it to the application's user record.
 */
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Identity;
using System;

namespace QualaNor.Core.Authentication
{
    [JSViewModel]
    public class ApplicationUser : IdentityUser
    {
        public ApplicationUser() : base() { }

        public Guid UserId { get; set; }
    }
}
