/*
 * Approval states; Unapproved is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Server
{
    public enum ApprovalStatus
    {
        Unapproved,
        PendingApproval,
        Approved,
    }
}
