/*
 * Describes an authenticated caller's identity, nullable ids, access kind, permissions and
 * capabilities, and makes contexts comparable through IEquatable.
 */
using System;
using System.Collections.Generic;

namespace QualaNor.Authentication {
    public interface IAuthContext : IEquatable<IAuthContext> {
        string Name { get; }
        Guid? Id { get; }
        bool IsSystemAdmin { get; }
        Guid? DomainId { get; }
        Guid? CustomerId { get; }
        Guid? FacilityId { get; }
        Guid? RoleId { get; }
        /// <summary>
        /// This is the only member with a setter, and every other property is read-only.
        /// </summary>
        AccessType AccessType { get; set; }
        IReadOnlyCollection<IResourcePermission> Permissions { get; }
        IReadOnlyCollection<ICapability> Capabilities { get; }
    }
}
