/*
 * Adds an EPD settings helper to the activity import workflow. Subclasses pass the context and
 * options up to the base importer, then call UpdateThresholds while filling an activity. The
 * helper either copies values into settings the activity already holds or attaches the supplied
 * settings object.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;

namespace QualaNor.Core.Import.Importers.Abstractions {

    /// <summary>
    /// Abstract Import Implementation for Activities that are created with EPD Sensor Types
    /// </summary>
    /// <typeparam name="TActivityImportModel">Type of Activity Import Model to use with this importer</typeparam>
    public abstract class EpdActivityImporter<TActivityImportModel> : ActivityImporter<TActivityImportModel>
        where TActivityImportModel : ActivityImportModel {

        protected EpdActivityImporter(CoreDbContext dbContext, ImportOptions importOptions)
            : base(dbContext, importOptions) { }
        
        /// <summary>
        /// An existing EpdSettings instance is updated in place rather than replaced. Only the six
        /// thresholds and the telemetry flag are overwritten, so its other values stay as they
        /// were.
        /// </summary>
        protected void UpdateThresholds(Activity dbEntity, BaseEpdSettings epdThresholds) {
            if (dbEntity.SensorSettings is EpdSettings epdSettings) {
                epdSettings.Hp10DoseAlarmThreshold = epdThresholds.Hp10DoseAlarmThreshold;
                epdSettings.Hp10DoseRateWarningThreshold = epdThresholds.Hp10DoseRateWarningThreshold;
                epdSettings.Hp10DoseRateAlarmThreshold = epdThresholds.Hp10DoseRateAlarmThreshold;
                epdSettings.Hp07DoseAlarmThreshold = epdThresholds.Hp07DoseAlarmThreshold;
                epdSettings.Hp07DoseRateWarningThreshold = epdThresholds.Hp07DoseRateWarningThreshold;
                epdSettings.Hp07DoseRateAlarmThreshold = epdThresholds.Hp07DoseRateAlarmThreshold;
                epdSettings.IsTelemetryEnabled = epdThresholds.IsTelemetryEnabled;
            } else {
                // Any other case, including null settings or another settings type, stores the
                // supplied object as the activity's settings.
                dbEntity.SensorSettings = epdThresholds;
            }
        }
    }
}
