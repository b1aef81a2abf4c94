/*
 * Imports qualification types keyed by their Code. GetExistingDbEntity rejects an empty code. It
 * also refuses to pick between several stored types that share the code, and its error message
 * names those types. UpdateEntity copies the code, the name and the required-for-all-issue flag,
 * and turns an optional month count into an expiration interval.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class QualificationTypeImporter : EntityImporter<QualificationTypeImportModel, QualificationType>
{
    public QualificationTypeImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override QualificationType GetExistingDbEntity( QualificationTypeImportModel import )
    {
        if ( string.IsNullOrEmpty( import.Code ) ) throw new ArgumentException( LocalizedText.QualificationTypeImporter_Exception_MissingCode, nameof( import ) );

        // The message factory gets the (at most two) rows that were found. It fills {Value} with
        // the imported code and {QualificationTypes} with their names joined by commas, for
        // example "Alpha, Beta".
        return db.QualificationTypes.Where( m => m.Code == import.Code ).Take( 2 ).ToArray().ThrowIfMoreThanOne( found => LocalizedText.QualificationTypeImporter_Exception_MultipleQualificationTypesWithSameValue.Replace( "{Value}", import.Code ).Replace( "{QualificationTypes}", string.Join( ", ", found.Select( m => m.Name ) ) ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( QualificationType dbEntity, QualificationTypeImportModel import )
    {
        if ( import == null ) throw new ArgumentNullException( nameof( import ) );

        dbEntity.Code                    = import.Code;
        dbEntity.Name                    = import.Name;
        dbEntity.IsRequiredForAllIssue   = import.IsRequiredForAllIssue;
        // A month count of 12 becomes a 12-month DateTimeInterval. A missing count clears any
        // stored period to null.
        dbEntity.ExpirationPeriod        = import.ExpirationPeriodInMonths.HasValue ? new DateTimeInterval( import.ExpirationPeriodInMonths.Value, DateTimeIntervalUnit.Month ) : null;
    }
}
