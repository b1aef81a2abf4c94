/*
 * Blocks issue of a sensor whose calibration due date has already passed, whatever the record
 * type. It loads the sensor row that shares the asset's ID and compares that row's due date with
 * the current UTC time.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using System;
using System.Linq;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Observable;
using QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks
{
    [Display("SensorCalibratedCheck", typeof(Resources.LocalizedText))]
    public class SensorCalibratedCheck : IIssueCheck
    {
        public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
        {
            // Starts as a pass, so a missing asset, an ID with no matching sensor, or a sensor
            // with no due date all pass.
            CheckResult checkResult = new CheckPassResult();

            var sensorId = issueCheckParameters.Asset?.ID;
            if (sensorId != null)
            {
                var sensor = db.Sensors.FirstOrDefault(m => m.ID == sensorId);
                if (sensor != null)
                {
                    var utcNow = DateTime.UtcNow;
                    // The comparison is strict, so a due date exactly equal to now still passes;
                    // any earlier date fails with the out-of-calibration text.
                    if (sensor.CalibrationDueDate != null && sensor.CalibrationDueDate < utcNow)
                    {
                        var checkFailDescription = CustomResourceManager.GetCustomResourceOrDefault(nameof(LocalizedText.IssueReturnRecordsController_Exception_SensorOutOfCalibration), typeof(LocalizedText));
                        checkResult = new CheckFailResult(checkFailDescription);
                    }
                }
            }

            return checkResult;
        }
    }
}
