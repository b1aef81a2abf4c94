/*
 * A User subtype that adds no members; only its distinct type differs.
 */
namespace QualaNor.Core.DbModels
{
    public class SystemAdminUser : User
    {
        public SystemAdminUser()
        {
        }
    }
}
