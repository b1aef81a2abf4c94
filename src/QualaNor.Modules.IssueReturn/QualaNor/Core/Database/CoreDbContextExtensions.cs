using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Modules.IssueReturn.Extensions;
using QualaNor.Modules.IssueReturn.Models;

namespace QualaNor.Core.Database;

public static partial class CoreDbContextExtensions
{
    /// <summary>
    /// Returns a new empty summary when none is stored, so callers never get null back.
    /// </summary>
    public static ActivityDoseSummary GetActivityDose(this CoreDbContext db, Activity activity) =>
        db.ActivityDoseSummaries.GetDoseSummary(activity.ID)
        ?? new ActivityDoseSummary();

    /// <summary>
    /// Margin is the limit minus the dose already recorded for the period. A null limit makes the
    /// margin null through lifted arithmetic. Example: limit 20, recorded 5.5 gives 14.5; a
    /// negative value means the limit is already passed.
    /// </summary>
    public static DoseMargin GetDoseMargin(this CoreDbContext db, User user, DoseLimit? doseLimit, DateTimeOffset dateIssued, TimeZoneInfo clientTimeZone)
    {
        var totalPatientDoses = db.DosePeriodSummaries.GetDosePeriodSummaryOrEmpty(doseLimit, dateIssued, user.ID);

        return new DoseMargin()
        {
            Hp10Dose = doseLimit?.Hp10DoseLimit - totalPatientDoses.Hp10Dose,
            Hp07Dose = doseLimit?.Hp07DoseLimit - totalPatientDoses.Hp07Dose
        };
    }

    /// <summary>
    /// Same rule against the activity's accumulated dose, using the activity's own limit.
    /// </summary>
    public static DoseMargin GetDoseMargin(this CoreDbContext db, Activity activity)
    {
        var sensorTypeActualDoses = GetActivityDose(db, activity);
        var activityDoseLimit = activity.GetDoseLimit();

        return new DoseMargin()
        {
            Hp10Dose = activityDoseLimit?.Hp10DoseLimit - sensorTypeActualDoses.Hp10Dose,
            Hp07Dose = activityDoseLimit?.Hp07DoseLimit - sensorTypeActualDoses.Hp07Dose
        };
    }
    
    /// <summary>
    /// Amends a sensor result relating to an issue return record. 
    /// Logically it will add a new sensor result and then amend the existing issue return record details.
    /// </summary>
    /// <param name="request">Details of the amendment.</param>
    public static void AmendSensorResult(this CoreDbContext db, SensorResultAmendmentRequest request)
    {
        // Needs to have an issuer logged in
        if (db.Auth.Id is null)
        {
            throw new UnauthorizedAccessException(QualaNor.Modules.IssueReturn.Resources.LocalizedText.SensorResultsController_Exception_NotAuthorisedAmendSensorResults);
        }

        // We won't permit amending a non-existent sensor result.
        if (request.SensorResult.ID == Guid.Empty)
        {
            throw new NotImplementedException(QualaNor.Modules.IssueReturn.Resources.LocalizedText.SensorResultsController_Exception_AddingSensorResultWhenNoSensor);
        }

        // Add the newly created sensor result. This is the one that should supersede the existing sensor result.
        db.SensorResults.Add(request.SensorResult);

        // First throws if no record has this ID. By then the new sensor result is already tracked
        // in the context.
        var issueReturnRecord = db.IssueReturnRecords
            .First(x => x.ID == request.IssueReturnRecordId); // Which issue/return record should be ammended.
        // Built before the record is repointed, so OriginalResultId keeps the previous result.
        // Nothing here saves; the caller must call SaveChanges.
        var amendment = new SensorResultAmendment
        {
            AmendmentDate = DateTime.UtcNow, // When the amendment was made (UTC)
            AmendedById = db.Auth.AccessType == QualaNor.Authentication.AccessType.WebPortal ? db.Auth.Id!.Value : null, // Null for managed-ops, otherwise where we're on the portal (So logged in via web)
            Description = request.ReasonForAmendment, // Free form text to explain why we are amending.
            OriginalResultId = issueReturnRecord.ReturnResultId, // Prior to the amend/delete (The existing sensor result in most cases).
            SensorResultId = request.SensorResult.ID, // The new sensor result replacing the deleted or amended one.
            IssueReturnRecordId = request.IssueReturnRecordId // The issue/return record that is being amended.
        };

        // Now amend the issue return record, so that it points to the new result.
        issueReturnRecord.ReturnResultId = request.SensorResult.ID;

        // Finally add the amendment row.
        db.SensorResultAmendments.Add(amendment);
    }
}
