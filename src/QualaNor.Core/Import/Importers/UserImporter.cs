/*
 * Imports users keyed by UserNumber. Referenced dose limits, role, company and department are
 * resolved first. The imported personal fields are then copied, a PIN hash is generated only when
 * a PIN is supplied, and the resolved references are stored as IDs. A role that is not found falls
 * back to the fixed no-access role.
 */
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Core.Security.HashingService;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using System;
using System.Linq;

namespace QualaNor.Core.Import.Importers;

public class UserImporter : EntityImporter<UserImportModel, User>
{
    /// <summary>
    /// Builds PinSaltHash from the entity and the plain PIN.
    /// </summary>
    private readonly IUserHashService userHashService;

    public UserImporter( CoreDbContext dbContext, ImportOptions importOptions,
        IUserHashService userHashService ) : base( dbContext, importOptions )
    {
        this.userHashService = userHashService;
    }

    protected override User GetExistingDbEntity( UserImportModel import )
    {
        if ( string.IsNullOrEmpty( import.UserNumber ) ) throw new ArgumentException( LocalizedText.UserImporter_Exception_MissingId, nameof( import ) );

        // At most two rows are loaded so that a duplicated user number can be reported.
        // FirstOrDefault yields null when no user matches.
        return db.Users.Where( m => m.UserNumber == import.UserNumber ).Take( 2 ).ToArray().ThrowIfMoreThanOne( string.Format( LocalizedText.UserImporter_Exception_MultipleUsersWithSameValue, import.UserNumber ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( User dbEntity, UserImportModel import )
    {
        if ( import == null ) throw new ArgumentNullException( nameof( import ) );

        // Each limit is looked up together with its period, so the same value can resolve to
        // different records for year, quarter, month and day.
        var yearDoseLimit = FindDoseLimit( import.YearDoseLimit, DoseLimitPeriod.Year );
        var quarterDoseLimit = FindDoseLimit( import.QuarterDoseLimit, DoseLimitPeriod.Quarter );
        var monthDoseLimit = FindDoseLimit( import.MonthDoseLimit, DoseLimitPeriod.Month );
        var dayDoseLimit = FindDoseLimit( import.DayDoseLimit, DoseLimitPeriod.Day );

        var role = FindRole( import.Role );
        var company = FindCompany( import.Company );
        var department = FindDepartment( import.Department );

        dbEntity.FirstName = import.FirstName;
        dbEntity.LastName = import.LastName;
        dbEntity.Gender = import.Gender;
        dbEntity.DoB = DateOnlyToDateTime( import.DoB );
        dbEntity.EmailAddress = import.EmailAddress;
        dbEntity.CellPhoneNumber = import.CellPhoneNumber;
        dbEntity.UserNumber = import.UserNumber;

        // An empty or missing PIN leaves the stored hash as it is. GenerateHash runs after the
        // name and number fields are copied, so the entity it receives already carries the
        // imported values.
        if ( !string.IsNullOrEmpty( import.Pin ) )
            dbEntity.PinSaltHash = userHashService.GenerateHash( dbEntity, import.Pin );

        dbEntity.IsEnabled = import.IsEnabled;
        // References that could not be resolved are stored as null IDs, which clears any earlier
        // link.
        dbEntity.CompanyId = company?.ID;
        dbEntity.DepartmentId = department?.ID;
        dbEntity.YearDoseLimitId = yearDoseLimit?.ID;
        dbEntity.QuarterDoseLimitId = quarterDoseLimit?.ID;
        dbEntity.MonthDoseLimitId = monthDoseLimit?.ID;
        dbEntity.DayDoseLimitId = dayDoseLimit?.ID;
        // RoleId is never left null. When no role is found, the user gets the no-access role's ID.
        dbEntity.RoleId = ( role ?? FixedRoleProvider.Instance.NoAccessRole ).ID;
    }
}
