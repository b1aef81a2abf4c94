/*
 * Pairs a job number and approval flag with arrays of amendment and visit records.
 */
namespace QualaNor.Modules.IssueReturn.DoseAssessment.Models
{
    public class DoseApprovalResponse
    {
        public int JobNo { get; set; }
        public bool IsApproved { get; set; }
        public AdsAmend[] Amendments { get; set; }
        public AdsVisit[] Visits { get; set; }
    }
}
