/*
 * Groups an issue/return record with an annual dose period summary and a dose limit.
 */
using QualaNor.Core.DbModels;
namespace QualaNor.Modules.IssueReturn.Responses
{
    public class ReturnResponse
    {
        public IssueReturnRecord IssueReturnRecord { get; set; }
        public DosePeriodSummary AnnualDose { get; set; }
        public DoseLimit DoseLimit { get; set; }
    }
}
