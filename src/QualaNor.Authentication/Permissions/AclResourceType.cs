/*
 * Lists the four resource kinds that a permission can target.
 */
namespace QualaNor.Authentication.Permissions {
    public enum AclResourceType {
        Table,
        Action,
        View,
        Other
    }
}
