/*
 * Creates or updates Activity rows from activity import models, keeping one row per generated name
 * under a shared activity code as a revision. GetExistingDbEntity first looks for the row matching
 * both code and generated name, then falls back to the last-named row for that code. UpdateEntity
 * then copies the import onto that row, or onto a new added row when the found row carries a
 * different name, so older revisions are left in place. It finishes with DisableOldRevisions, so
 * that among all rows sharing the code only the one with the highest name stays enabled.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.Import.Importers.Abstractions;

public abstract class ActivityImporter<TActivityImportModel>
    : EntityImporter<TActivityImportModel, Activity>
    where TActivityImportModel : ActivityImportModel
{
    protected ActivityImporter(CoreDbContext dbContext, ImportOptions importOptions) : base(dbContext,
        importOptions)
    {
    }

    protected override Activity? GetExistingDbEntity(TActivityImportModel import)
    {
        if (string.IsNullOrEmpty(import.ActivityCode))
        {
            throw new ArgumentException(LocalizedText.ActivityImporter_Exception_MissingActivityCode, nameof(import));
        }

        var importName = import.GetGeneratedName();

        var existingActivity = db.Activities
            .Include(m => m.SensorSettings)
            .Include(m => m.RequiredQualificationTypes)
            .Where(m => m.ActivityCode == import.ActivityCode && m.Name == importName)
            .ThrowIfMoreThanOne(2,
                string.Format(LocalizedText.ActivityImporter_Exception_MultipleActivitiesWithSameCode,
                    import.ActivityCode))
            .FirstOrDefault();

        return existingActivity ?? db.Activities
            .Include(m => m.SensorSettings)
            .Include(m => m.RequiredQualificationTypes)
            .Where(m => m.ActivityCode == import.ActivityCode)
            .OrderBy(m => m.Name) //This ensures that the last created will be in the end of the collection.
            .LastOrDefault();
    }

    protected override void UpdateEntity(Activity dbEntity, TActivityImportModel import)
    {
        if (string.IsNullOrEmpty(import.SensorType))
        {
            throw new ArgumentException(string.Format(LocalizedText.ActivityImporter_Exception_ActivityMustHaveASensorType, nameof(Activity)), nameof(import));
        }

        var sensorType = FindSensorType(import.SensorType);
        var requiredQualificationTypes = FindQualificationTypes(import.RequiredQualifications);
        var zone = FindZone(import.Zone);
        var activityName = import.GetGeneratedName();

        // An empty Name means a row just created for this import, which is filled in place; a
        // differing name means a new revision, so the older row is kept.
        if (!string.IsNullOrEmpty(dbEntity.Name) && dbEntity.Name != activityName)
        {
            dbEntity = CreateEntity();
            db.Activities.Add(dbEntity);
        }

        dbEntity.Name = activityName;
        dbEntity.ActivityCode = import.ActivityCode;
        // Each date is written only when present, so a missing date keeps the stored value; the
        // DateTime is built at midnight from the date parts.
        if (import.EndDate.HasValue)
        {
            var dateOnly = import.EndDate.Value;
            dbEntity.EndDate = new DateTime(dateOnly.Year, dateOnly.Month, dateOnly.Day);
        }

        if (import.StartDate.HasValue)
        {
            var dateOnly = import.StartDate.Value;
            dbEntity.StartDate = new DateTime(dateOnly.Year, dateOnly.Month, dateOnly.Day);
        }

        dbEntity.IsEnabled = import.IsEnabled;
        dbEntity.DoseProfileConfiguration = import.DoseProfileConfiguration;

        dbEntity.AssetTypeId = sensorType.ID;
        dbEntity.RequiredQualificationTypes.Clear();
        dbEntity.RequiredQualificationTypes = requiredQualificationTypes;

        var doseUnit = FindDoseUnit(importOptions.DoseUnit);

        // Import limits are read in the dose unit set in the import options and stored in the
        // storage unit.
        dbEntity.Hp10DoseLimit = doseUnit.ToStorageUnitOrDefault(import.Hp10DoseLimit);
        dbEntity.Hp07DoseLimit = doseUnit.ToStorageUnitOrDefault(import.Hp07DoseLimit);
        dbEntity.ZoneId = zone?.ID;

        DisableOldRevisions(dbEntity);
    }

    private void DisableOldRevisions(Activity dbEntity)
    {
        // A DbSet query reads the database and does not return a newly added, unsaved entity, so
        // dbEntity is appended explicitly.
        var existingActivities = db.Activities.Where(m => m.ActivityCode == dbEntity.ActivityCode).ToArray();
        var activityWithLastName = existingActivities.Concat([dbEntity])
            .OrderBy(m => m.Name)
            .LastOrDefault();

        foreach (var existingActivity in existingActivities.Concat([dbEntity]))
        {
            // For example, with stored names B and C and dbEntity named D, rows B and C are
            // disabled and D keeps import.IsEnabled.
            if (existingActivity != activityWithLastName)
            {
                existingActivity.IsEnabled = false;
            }
        }
    }
}
