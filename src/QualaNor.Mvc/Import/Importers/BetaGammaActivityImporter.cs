/*
 * Imports beta/gamma activities. The base importer fills the shared activity fields first. The six
 * Hp10 and Hp07 thresholds are then converted from the import option units into storage units.
 * They are handed, with the telemetry flag, to UpdateThresholds as EPD settings.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Epd;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Beta/gamma activities add converted Hp10 and Hp07 alarm and warning thresholds to the base
/// activity fields.
/// </summary>
public class BetaGammaActivityImporter : EpdActivityImporter<BetaGammaActivityImportModel>
{
    public BetaGammaActivityImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    /// <inheritdoc />
    protected override void UpdateEntity( Activity dbEntity, BetaGammaActivityImportModel import )
    {
        base.UpdateEntity( dbEntity, import );

        // Imported thresholds are in the configured import units and are stored in storage units.
        var doseUnit     = FindDoseUnit( importOptions.DoseUnit );
        // Dose alarms use the dose unit, while rate warnings and alarms use the dose-rate unit;
        // swapping them would scale by the wrong factor.
        var doseRateUnit = FindDoseRateUnit( importOptions.DoseRateUnit );

        // A new settings object carries only these seven values; what UpdateThresholds takes from
        // it is decided there.
        var settings = new EpdSettings
        {
            Hp10DoseAlarmThreshold       = doseUnit.ToStorageUnit( import.Hp10DoseAlarmThreshold ),
            Hp10DoseRateWarningThreshold = doseRateUnit.ToStorageUnit( import.Hp10DoseRateWarningThreshold ),
            Hp10DoseRateAlarmThreshold   = doseRateUnit.ToStorageUnit( import.Hp10DoseRateAlarmThreshold ),
            Hp07DoseAlarmThreshold       = doseUnit.ToStorageUnit( import.Hp07DoseAlarmThreshold ),
            Hp07DoseRateWarningThreshold = doseRateUnit.ToStorageUnit( import.Hp07DoseRateWarningThreshold ),
            Hp07DoseRateAlarmThreshold   = doseRateUnit.ToStorageUnit( import.Hp07DoseRateAlarmThreshold ),
            IsTelemetryEnabled           = import.IsTelemetryEnabled
        };

        UpdateThresholds( dbEntity, settings );
    }
}
