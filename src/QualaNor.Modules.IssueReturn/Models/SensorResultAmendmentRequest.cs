/*
 * Asks to replace a sensor result on the issue-return record with the given ID, giving a reason.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.IssueReturn.Models
{
    [JSViewModel]
    public class SensorResultAmendmentRequest
    {
        public SensorResult SensorResult { get; set; }
        public string ReasonForAmendment { get; set; }
        public Guid IssueReturnRecordId { get; set; }
    }
}
