/*
 * Imports neutron EPD activities. The shared EPD activity fields are applied first. Nine imported
 * alarm and warning thresholds are then converted from the import's configured units into storage
 * units and wrapped in a NeutronEpdSettings together with the telemetry flag. That settings object
 * is passed to UpdateThresholds for the activity.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Epd.Neutron;

namespace QualaNor.Core.Import.Importers;

public class NeutronActivityImporter : EpdActivityImporter<NeutronActivityImportModel>
{
    public NeutronActivityImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    /// <inheritdoc />
    protected override void UpdateEntity( Activity dbEntity, NeutronActivityImportModel import )
    {
        // The base EPD activity fields are written before the neutron-specific thresholds are
        // added on top.
        base.UpdateEntity( dbEntity, import );

        // Units come from ImportOptions, not from each row, so every threshold in one import run
        // is read in the same dose and dose-rate units.
        var doseUnit     = FindDoseUnit( importOptions.DoseUnit );
        var doseRateUnit = FindDoseRateUnit( importOptions.DoseRateUnit );

        // Dose alarm thresholds go through doseUnit and dose-rate thresholds go through
        // doseRateUnit. Each of the HpG, HpN and HpG+N groups has one dose alarm, one rate warning
        // and one rate alarm.
        var settings = new NeutronEpdSettings
        {
            HpGDoseAlarmThreshold           = doseUnit.ToStorageUnit( import.HpGDoseAlarmThreshold ),
            HpGDoseRateWarningThreshold     = doseRateUnit.ToStorageUnit( import.HpGDoseRateWarningThreshold ),
            HpGDoseRateAlarmThreshold       = doseRateUnit.ToStorageUnit( import.HpGDoseRateAlarmThreshold ),
            HpNDoseAlarmThreshold           = doseUnit.ToStorageUnit( import.HpNDoseAlarmThreshold ),
            HpNDoseRateWarningThreshold     = doseRateUnit.ToStorageUnit( import.HpNDoseRateWarningThreshold ),
            HpNDoseRateAlarmThreshold       = doseRateUnit.ToStorageUnit( import.HpNDoseRateAlarmThreshold ),
            HpGPlusNDoseAlarmThreshold      = doseUnit.ToStorageUnit( import.HpGPlusHpNDoseAlarmThreshold ),
            HpGPlusNDoseRateWarningThreshold = doseRateUnit.ToStorageUnit( import.HpGPlusHpNDoseRateWarningThreshold ),
            HpGPlusNDoseRateAlarmThreshold  = doseRateUnit.ToStorageUnit( import.HpGPlusHpNDoseRateAlarmThreshold ),
            IsTelemetryEnabled              = import.IsTelemetryEnabled
        };

        UpdateThresholds( dbEntity, settings );
    }
}
