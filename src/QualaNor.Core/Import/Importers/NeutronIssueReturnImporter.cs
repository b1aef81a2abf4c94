/*
 * Imports neutron EPD issue/return records. The shared record fields are applied first. The
 * record's task settings must be neutron EPD settings unless the record is a catch-up. When a
 * return date is present, the returned HpG and HpN doses are written to a NeutronEpdResult, either
 * by updating the stored result or by attaching a new one.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.SensorTypes.Epd.Neutron;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class NeutronIssueReturnImporter : IssueReturnRecordImporter<NeutronIssueReturnImportModel>
{
    public NeutronIssueReturnImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override void UpdateEntity( IssueReturnRecord dbEntity, NeutronIssueReturnImportModel import )
    {
        base.UpdateEntity( dbEntity, import );

        // Catch-up records skip the compatibility check. For other records, the check applies only
        // when the task has sensor settings, and it fails when those settings are not
        // NeutronEpdSettings.
        if (dbEntity.Type != IssueReturnRecordType.IR_CATCH_UP)
            if (taskRecord.SensorSettingsId.HasValue)
                if (!( db.SensorSettings.First( m => m.ID == taskRecord.SensorSettingsId ) is NeutronEpdSettings ))
                    throw new InvalidOperationException( string.Format( LocalizedText.IssueReturnRecordImporter_Exception_IncompatibleTask, import.Task) );

        // Rows without a return date are issue-only, so no result is created or changed for them.
        if ( import.DateReturned.HasValue )
        {
            if ( !import.HpG.HasValue )
                throw new InvalidOperationException( LocalizedText.IssueReturnRecordImporter_Exception_MissingHpG );

            if ( dbEntity.ReturnResultId.HasValue )
            {
                // The cast throws InvalidCastException if the stored result is not a neutron
                // result.
                var result = ( NeutronEpdResult )db.SensorResults.First( m => m.ID == dbEntity.ReturnResultId );

                result.HpGDose            = import.HpG.Value;
                result.HpNDose            = import.HpN.Value;
                // The combined dose is the sum of the two imported doses. For example, HpG 0.20
                // and HpN 0.05 give HpGPlusNDose 0.25.
                result.HpGPlusNDose       = import.HpG.Value + import.HpN.Value;
                result.DateCreated        = import.DateReturned.Value;
                result.SerialNo           = import.SerialNo;
            }
            else
            {
                // A new result is attached through the navigation property rather than by setting
                // ReturnResultId directly.
                dbEntity.ReturnResult = new NeutronEpdResult
                {
                    HpGDose             = import.HpG.Value,
                    HpNDose             = import.HpN.Value,
                    HpGPlusNDose        = import.HpG.Value + import.HpN.Value,
                    DateCreated         = import.DateReturned.Value,
                    SerialNo            = import.SerialNo
                };
            }
        }
    }
}
