/*
 * Three outcomes of a post: pending, succeeded or failed.
 */
namespace QualaNor.Client.Shared.Enums
{
    public enum PostStatus
    {
        Pending,
        Success,
        Fail
    }
}
