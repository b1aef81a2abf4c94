/*
 * Imports user qualifications. A stored qualification is matched by user number, qualification
 * type code and qualification date together. GetExistingDbEntity requires both codes and reports a
 * duplicate when two stored rows match. UpdateEntity resolves the type and the user, throws when
 * either cannot be found, and stores their IDs with the converted date.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class UserQualificationImporter : EntityImporter<UserQualificationImportModel, UserQualification>
{
    public UserQualificationImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override UserQualification GetExistingDbEntity( UserQualificationImportModel import )
    {
        if ( string.IsNullOrEmpty( import.UserNumber ) ) throw new ArgumentException( LocalizedText.UserQualificationImporter_Exception_MissingUserNumber, nameof( import ) );
        if ( string.IsNullOrEmpty( import.QualificationTypeCode ) ) throw new ArgumentException( LocalizedText.UserQualificationImporter_Exception_MissingQualificationTypeCode, nameof( import ) );

        // The date is converted before the query so that it can be compared with the stored
        // DateQualified. Two qualifications of the same type for one user count as different
        // records when their dates differ.
        var dateQualified = DateOnlyToDateTimeOffset( import.DateQualified );
        // The filter goes through the User and Type navigations, so matching uses the user number
        // and the type code, not the foreign key IDs.
        return db.UserQualifications.Where( m => m.User.UserNumber == import.UserNumber && m.Type.Code == import.QualificationTypeCode && m.DateQualified == dateQualified ).Take( 2 ).ToArray().ThrowIfMoreThanOne( string.Format( LocalizedText.UserQualificationImporter_Exception_MultipleQualificationTypesWithSameValue, import.QualificationTypeCode ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( UserQualification dbEntity, UserQualificationImportModel import )
    {
        if ( import == null ) throw new ArgumentNullException( nameof( import ) );

        // Only the first type returned for the code is used, and no duplicate check happens here.
        var qualificationType = FindQualificationTypes( import.QualificationTypeCode ).FirstOrDefault();
        if ( qualificationType is null ) throw new InvalidOperationException( string.Format( LocalizedText.UserQualificationImporter_Exception_CouldNotFindQualificationTypeWithCode, import.QualificationTypeCode ) );

        // An unknown user number stops the row with an InvalidOperationException instead of saving
        // a qualification without a user.
        var user = db.Users.FirstOrDefault( m => m.UserNumber == import.UserNumber );
        if ( user is null ) throw new InvalidOperationException( string.Format( LocalizedText.UserQualificationImporter_Exception_CouldNotFindUserWithUserNumber, import.UserNumber ) );

        dbEntity.TypeId = qualificationType.ID;
        dbEntity.UserId = user.ID;
        // The same conversion as the lookup is used, so a re-import of this row matches the stored
        // record.
        dbEntity.DateQualified = DateOnlyToDateTimeOffset( import.DateQualified );
    }
}
