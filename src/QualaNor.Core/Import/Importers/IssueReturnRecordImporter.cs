/*
 * Finds the stored issue/return record that an import row matches, by sensor and issue date, then
 * copies the row's fields onto it once its user, task and sensor check out. GetExistingDbEntity
 * and UpdateEntity both resolve the sensor through GetSensor. A missing serial number, an unknown
 * sensor type or an unknown sensor therefore fails both steps with an InvalidOperationException.
 * UpdateEntity leaves the resolved task in taskRecord, where derived importers can read it.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Options;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Imports issue/return records. A record is the issue of one sensor at one date; the dose result
/// is added by the importer of each kind of dosimeter.
/// </summary>
public abstract class IssueReturnRecordImporter<TImportModel> : EntityImporter<TImportModel, IssueReturnRecord>
    where TImportModel : IssueReturnRecordImportModel
{
    /// <summary>
    /// The task (activity) of the record being imported; null for catch-up records without one.
    /// </summary>
    protected Activity taskRecord;

    protected IssueReturnRecordImporter(CoreDbContext dbContext, ImportOptions importOptions) : base(dbContext, importOptions)
    {
    }

    protected override IssueReturnRecord GetExistingDbEntity(TImportModel import)
    {
        var sensor = GetSensor(import);
        // The match key is the sensor's ID plus the exact DateIssued. An earlier issue of the same
        // sensor with another date matches nothing and gives null.
        return db.IssueReturnRecords.FirstOrDefault(m => m.AssetId == sensor.ID && m.DateIssued == import.DateIssued);
    }

    protected override void UpdateEntity(IssueReturnRecord dbEntity, TImportModel import)
    {
        // The user is checked before any lookup, so a blank user fails with its own message and
        // not a lookup error.
        if (string.IsNullOrWhiteSpace(import.User))
            throw new InvalidOperationException(LocalizedText.IssueReturnRecordImporter_Exception_EmptyUser);

        var sensor = GetSensor(import);
        var user = FindUser(import.User);

        // An empty task code skips the lookup and leaves taskRecord null.
        taskRecord = string.IsNullOrEmpty(import.Task) ? null : FindTask(import.Task);
        // Only catch-up records may be without a task. A null taskRecord, from an empty code or
        // from FindTask giving null, fails every other return type.
        if (taskRecord == null && import.ReturnType != IssueReturnRecordType.IR_CATCH_UP)
            throw new InvalidOperationException(string.Format(LocalizedText.IssueReturnRecordImporter_Exception_TaskNotFound, import.Task));
        // A task belongs to one asset type, so a task for another sensor type is refused even
        // though both exist.
        if (taskRecord != null && taskRecord.AssetTypeId != sensor.AssetTypeId)
            throw new InvalidOperationException(string.Format(LocalizedText.IssueReturnRecordImporter_Exception_IncompatibleTaskForSensor, import.Task, import.SerialNo));

        dbEntity.Type = import.ReturnType;
        dbEntity.AssetId = sensor.ID;
        dbEntity.UserId = user.ID;
        // This stays null for a catch-up record that has no task.
        dbEntity.ActivityId = taskRecord?.ID;
        dbEntity.DateIssued = import.DateIssued;
        dbEntity.DateReturned = import.DateReturned;
        // The returned flag is derived and not imported: a row with no DateReturned is stored as
        // not returned.
        dbEntity.IsReturned = import.DateReturned.HasValue;
    }

    private Sensor GetSensor(TImportModel import)
    {
        if (string.IsNullOrWhiteSpace(import.SerialNo))
            throw new InvalidOperationException(LocalizedText.IssueReturnRecordImporter_Exception_MissingSerialNumber);

        var sensorType = FindSensorType(import.SensorType)
            ?? throw new InvalidOperationException(string.Format(LocalizedText.IssueReturnRecordImporter_Exception_CouldNotFindEpdSensorTypeWithValue, import.SensorType));

        // Serial numbers are matched only within the resolved sensor type, so the same serial
        // number under another type is not found.
        return db.Sensors.FirstOrDefault(m => m.AssetTypeId == sensorType.ID && m.SerialNo == import.SerialNo)
            ?? throw new InvalidOperationException(string.Format(LocalizedText.IssueReturnRecordImporter_Exception_SensorNotFound, import.SerialNo));
    }
}
