/*
 * Pairs a resource path and resource type with the AccessLevel flags granted on it.
 */
using QualaNor.Authentication.Permissions;

namespace QualaNor.Authentication {
    public interface IResourcePermission {
        string ResourcePath { get; }
        AclResourceType ResourceType { get; }
        AccessLevel Permissions { get; }
    }
}
