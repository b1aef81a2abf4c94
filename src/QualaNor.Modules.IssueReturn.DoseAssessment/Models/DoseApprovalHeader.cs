/*
 * Plain data holder for one site's dose approval: period, visit count, results type, transmission
 * date and who uploaded it.
 */
using System;

namespace QualaNor.Modules.IssueReturn.DoseAssessment.Models
{
    public class DoseApprovalHeader
    {
        public int SiteId { get; set; }
        public DateTimeOffset Period { get; set; }
        public int VisitCount { get; set; }
        public string ResultsType { get; set; }
        public DateTime TransmissionDate { get; set; }
        public string UploadedBy { get; set; }
        
    }
}
