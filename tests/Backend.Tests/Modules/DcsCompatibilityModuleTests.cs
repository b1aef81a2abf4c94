/*
 * Checks which company codes DcsCompanyValidator accepts. In these cases null, "C12" and "4999"
 * are refused with a ValidationException, while "5000" passes. A throwaway DbContext tracks an
 * added Company, and its change-tracker entries are handed to the validator in a
 * DbValidationRequest; nothing is saved.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DcsCompatibility.Validation.EntityValidators;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class DcsCompatibilityModuleTests
{
    /// <summary>Tracks companies only (their navigations left out), to hand a save's entries to a validator.</summary>
    private sealed class CompanyChanges : DbContext
    {
        /// <summary>
        /// The connection is only named. The test only adds and tracks an entity and never saves.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) => optionsBuilder.UseSqlite("Data Source=:memory:");

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var company = modelBuilder.Entity<Company>();
            // Every property whose type is not a scalar is ignored, so EF builds a model of
            // Company alone, without its related entities.
            foreach (var property in typeof(Company).GetProperties())
            {
                // Unwraps nullable types, so int? is judged as int.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime)
                      || type == typeof(DateTimeOffset) || type == typeof(decimal) || type == typeof(byte[])))
                {
                    company.Ignore(property.Name);
                }
            }
        }
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData("C12", false)]
    [InlineData("4999", false)]
    [InlineData("5000", true)]
    public void A_dcs_company_code_is_a_number_from_5000(string code, bool accepted)
    {
        using var changes = new CompanyChanges();
        changes.Add(new Company { Name = "Harbour Works", Code = code });
        var request = new DbValidationRequest(changes.ChangeTracker.Entries().ToArray());

        // The validator gets null for its constructor argument and its first Validate argument, so
        // only the request is used on this path.
        var validate = () => new DcsCompanyValidator(null).Validate(null, request);

        // Accepted codes must pass without throwing, and every other code must throw a
        // ValidationException.
        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }
}
