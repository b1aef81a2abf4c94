using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Helpers;

namespace QualaNor.Modules.IssueReturn.Controllers
{
    /// <summary>
    /// New return request view model.
    /// </summary>
    [JSViewModel]
    public class NewReturnRequest
    {
        /// <summary>
        /// Gets or sets the return reason.
        /// </summary>
        /// <value>
        /// The return reason.
        /// </value>
        public string? Reason { get; set; }

        /// <summary>
        /// Gets or sets the alternate return zone ID.
        /// </summary>
        /// <value>
        /// The alternate return zone ID.
        /// </value>
        public Guid? AlternateZoneId { get; set; }

        /// <summary>
        /// Gets or sets the records.
        /// </summary>
        /// <value>
        /// The issue return records.
        /// </value>
        public IssueReturnRecord[] Records { get; set; } = null!;

        /// <summary>
        /// Results of return checks for items left out of the return; null when none were computed.
        /// </summary>
        public IReadOnlyCollection<ReturnCheckResult>? Omissions { get; set; }
    }
}
