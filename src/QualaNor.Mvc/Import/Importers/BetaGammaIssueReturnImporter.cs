using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Epd;
using MvcText = QualaNor.Mvc.Resources.LocalizedText;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Beta/gamma issue records; a returned record gets an EPD result with its Hp10 and Hp07 doses.
/// </summary>
public class BetaGammaIssueReturnImporter : IssueReturnRecordImporter<BetaGammaIssueReturnImportModel>
{
    public BetaGammaIssueReturnImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override void UpdateEntity( IssueReturnRecord dbEntity, BetaGammaIssueReturnImportModel import )
    {
        base.UpdateEntity( dbEntity, import );

        // Catch-up records skip this check; otherwise a task with sensor settings must hold
        // beta/gamma settings, or beta/gamma results would be attached to a task of another kind.
        if (dbEntity.Type != IssueReturnRecordType.IR_CATCH_UP)
            if (taskRecord.SensorSettingsId.HasValue)
                if (!( db.SensorSettings.First( m => m.ID == taskRecord.SensorSettingsId ) is EpdSettings ))
                    throw new InvalidOperationException( string.Format( LocalizedText.IssueReturnRecordImporter_Exception_IncompatibleTask, import.Task) );

        // A return date is what makes a row a returned issue; without it no result is written.
        if ( import.DateReturned.HasValue )
        {
            if ( !import.Hp10.HasValue )
                throw new InvalidOperationException( MvcText.IssueReturnRecordImporter_Exception_MissingHp10 );

            // A missing Hp07 is stored as no Hp07 dose.
            var hp07 = import.Hp07 ?? 0;

            // An existing result is updated in place rather than replaced, so re-importing a row
            // never adds a second result.
            if ( dbEntity.ReturnResultId.HasValue )
            {
                // The cast throws if the stored result is not an EPD result.
                var result = ( EpdResult )db.SensorResults.First( m => m.ID == dbEntity.ReturnResultId );

                result.Hp10TotalDose = import.Hp10.Value;
                result.Hp07TotalDose = hp07;
                result.DateCreated   = import.DateReturned.Value;
                result.SerialNo      = import.SerialNo;
            }
            else
            {
                dbEntity.ReturnResult = new EpdResult
                {
                    Hp10TotalDose = import.Hp10.Value,
                    Hp07TotalDose = hp07,
                    DateCreated   = import.DateReturned.Value,
                    SerialNo      = import.SerialNo
                };
            }
        }
    }
}
