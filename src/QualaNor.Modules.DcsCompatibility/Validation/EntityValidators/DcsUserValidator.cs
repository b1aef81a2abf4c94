using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;

using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DcsCompatibility.Resources;
using QualaNor.Modules.DcsCompatibility.Validation.Abstractions;

using System.Linq;


namespace QualaNor.Modules.DcsCompatibility.Validation.EntityValidators
{
    /// <summary>
    /// Requires the worker record details the dose-control system needs and keeps worker type,
    /// department and company consistent; the first failing rule throws.
    /// </summary>
    public class DcsUserValidator : DcsEntityValidator<User>
    {
        public DcsUserValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Iterate over user's modifications to the database
            foreach (var user in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<User>())
            {
                // Whitespace-only names count as missing, unlike the company and department codes,
                // which only reject null or empty.
                if (string.IsNullOrWhiteSpace(user.FirstName)) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_FirstNameRequired);
                
                if (string.IsNullOrWhiteSpace(user.LastName)) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_LastNameRequired);

                if (string.IsNullOrWhiteSpace(user.Initials)) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_InitialsRequired);

                if (user.Title == UserTitle.None) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_TitleRequired);
                
                if (!user.Gender.HasValue) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_GenderRequired);
                
                if (!user.DoB.HasValue) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_DoBRequired);

                // The user number may be null, but if set it must parse as an int; an empty string
                // fails that parse and is rejected.
                if (string.IsNullOrWhiteSpace(user.SecondaryId)) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_SecondaryIdRequired);

                // Check if user number is set but cannot be converted to an integer
                if (user.UserNumber != null && !int.TryParse(user.UserNumber, out _)) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_UserNumberMustBeNumeric);

                // Employees need a department and contractors need a company; the checks below
                // also forbid the other link, so each user has at most one of the two.
                if (user.WorkerType == WorkerType.Employee)
                {
                    // User is an employee, so DepartmentID must be set
                    if (!user.DepartmentId.HasValue) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_EmployeeMustHaveDepartment);
                }

                if (user.WorkerType == WorkerType.Contractor)
                {
                    // User is an contractor, so CompanyID must be set
                    if (!user.CompanyId.HasValue) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_ContractorMustHaveCompany);
                }

                // Check if user has a Department ID set, but is not set to Employee
                if (user.DepartmentId.HasValue && user.WorkerType != WorkerType.Employee) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_MustBeEmployee);

                // Check if user has a Company ID set, but is not set to Contractor
                if (user.CompanyId.HasValue && user.WorkerType != WorkerType.Contractor) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_MustBeContractor);

                // A start date is always required; the end date may be left unset.
                if (!user.StartDate.HasValue) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_StartDateRequired);

                // Check if the user's end date is before their start date
                if (user.StartDate.HasValue && user.EndDate.HasValue && user.StartDate > user.EndDate) throw new ValidationException(LocalizedText.DcsUserValidator_Exception_EndDateBeforeStartDate);
            }
        }
    }
}
