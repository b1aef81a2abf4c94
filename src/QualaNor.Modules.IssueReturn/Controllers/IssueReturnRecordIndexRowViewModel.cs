/*
 * Holds one issue/return record for an index row together with its related user, issuer and
 * optional returner, asset, activity and zones, plus an amendments flag.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Modules.IssueReturn.Controllers
{
    [JSViewModel]
    public class IssueReturnRecordIndexRowViewModel
    {
        public IssueReturnRecord IssueReturnRecord { get; set; } = null!;
        public User User { get; set; } = null!;
        public User IssuedBy { get; set; } = null!;
        public User? ReturnedBy { get; set; }
        public Asset? Asset { get; set; }
        public Activity? Activity { get; set; }
        public Zone? Zone { get; set; }
        public Zone? KioskIssueZone { get; set; }
        public Zone? KioskReturnZone { get; set; }
        public bool HasAmendments { get; set; }
    }
}
