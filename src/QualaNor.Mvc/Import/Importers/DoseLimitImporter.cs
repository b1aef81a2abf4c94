/*
 * Imports dose limits, matched by name. The Hp10 and Hp07 limits are converted from the import
 * dose unit into storage units; the other fields are copied as they are.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Dose limits are matched by Name. The limits are in the dose unit of the import options and are
/// stored in the storage unit.
/// </summary>
public class DoseLimitImporter : EntityImporter<DoseLimitImportModel, DoseLimit>
{
    public DoseLimitImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override DoseLimit GetExistingDbEntity( DoseLimitImportModel import )
    {
        // Only the name is compared, so limits that share a name but differ in period count as
        // duplicates. Both period and name appear in the error text.
        return db.DoseLimits.Where( m => m.Name == import.Name ).Take( 2 ).ToArray().ThrowIfMoreThanOne( string.Format( LocalizedText.EntityImporter_Exception_MultipleDoseLimitsWithSameValue, import.Period, import.Name ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( DoseLimit dbEntity, DoseLimitImportModel import )
    {
        // Hp10 and Hp07 limits share this one dose unit.
        var doseUnit = FindDoseUnit( importOptions.DoseUnit );

        dbEntity.Name            = import.Name;
        // A missing limit stays null instead of being converted, so an absent limit never becomes
        // zero.
        dbEntity.Hp10DoseLimit   = import.Hp10DoseLimit.HasValue ? doseUnit.ToStorageUnit( import.Hp10DoseLimit.Value ) : null;
        dbEntity.Hp07DoseLimit   = import.Hp07DoseLimit.HasValue ? doseUnit.ToStorageUnit( import.Hp07DoseLimit.Value ) : null;
        dbEntity.IsDefault       = import.IsDefault;
        dbEntity.Period          = import.Period;
        dbEntity.PeriodStartTime = import.PeriodStartTime;
    }
}
