/*
 * Stops an issue to a user who has any blocking dosimetry event recorded against them. The events
 * set is narrowed to DosimetryEvent rows for the user's ID, and the Any call runs the query. A
 * missing user passes without a query.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(EventIsBlockingCheck), typeof(LocalizedText))]
public class EventIsBlockingCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        if (issueCheckParameters.User != null)
        {
            var dosimetryEventsQuery = db.Events
                .OfType<DosimetryEvent>()
                .Include(m => m.Trigger)
                .Where(m => m.UserId == issueCheckParameters.User.ID);
            var anyBlockingEvent = dosimetryEventsQuery.Any(m => m.IsBlocking);
            if (anyBlockingEvent)
            {
                // Unlike most messages here, this text is used as is, with no string.Format
                // arguments, so it names neither the user nor the event.
                var message = CustomResourceManager.GetCustomResourceOrDefault(
                    nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_EventIsBlocking),
                    typeof(ClientResources.LocalizedText));
                result = new CheckFailResult(message);
            }
        }

        return result;
    }
}
