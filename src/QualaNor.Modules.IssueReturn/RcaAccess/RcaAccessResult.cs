/*
 * Reports an RCA access state and, when access is denied, the failure messages behind it.
 */
using Sylenix.CS.Attributes;
using System.Collections.Generic;

namespace QualaNor.Modules.IssueReturn.RcaAccess
{
    [JSViewModel]
    public class RcaAccessResult
    {
        public RcaAccessState Status { get; set; }
        public IReadOnlyCollection<string> FailureMessages { get; set; }
    }
}
