/*
 * Approval states numbered 0 through 4, plus alias names mapped onto existing states.
 */
using Sylenix.CS;
using Sylenix.CS.Attributes;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;

namespace QualaNor.Core.DbModels
{
    public enum ApprovalStatus
    {
        Unapproved,
        PendingApproval,
        Approved,
        Invalid,
        Completed,

        /// <summary>
        /// Aliases add no values; Pending and Requested both equal PendingApproval (1).
        /// </summary>
        Pending = PendingApproval,
        Requested = PendingApproval,
        Granted = Approved,
        Denied = Invalid
    }
}
