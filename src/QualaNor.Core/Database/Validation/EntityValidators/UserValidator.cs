/*
 * Checks added or modified users before saving, per domain, against that domain's DisplaySettings.
 * These settings decide whether a date of birth and a unique user number are required. Users with
 * an empty DomainId are skipped. Each user is checked for conflicts among pending users of the
 * same domain and enabled stored users: on user number when required, on full name with date of
 * birth, on secondary id, and on email address when it is new or changed. The first conflict found
 * throws a ValidationException.
 */
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.Extensions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using System.Globalization;
using System.Linq.Expressions;

namespace QualaNor.Core.Database.Validation.EntityValidators;

public class UserValidator : EntityValidator<User>
{
	private readonly IServiceScopeFactory serviceScopeFactory;

	public UserValidator(IServiceScopeFactory serviceScopeFactory)
	{
		this.serviceScopeFactory = serviceScopeFactory;
	}

	public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
	{
		var addedEntities = validationRequest.Entries
			.Where(m => m.IsModified() || m.State == EntityState.Added)
			.Select(m => m.Entity)
			.OfType<User>();

		var userGroups = addedEntities
			.Where(m => m.DomainId != Guid.Empty)
			.GroupBy(m => m.DomainId);


		// One scope with full system access is created for the whole call and disposed when the
		// method returns. Its CoreDbContext serves the email lookup.
		using var scope = serviceScopeFactory.CreateAuthScope(Authentication.AuthContext.FullSystemAccess);

		foreach (var group in userGroups)
		{
			var domainId = group.Key;

			// A domain without stored settings falls back to a new DisplaySettings instance with
			// its default flags.
			var userDomainSettings = DbModels.DisplaySettings.GetDomainSettings(domainId) ?? new DbModels.DisplaySettings();

			foreach (var user in group)
			{
				// A null DoB and a DoB holding the default DateTime value both count as missing.
				if (userDomainSettings.IsUserDOBRequired && (user.DoB == null || user.DoB == default))
				{
					throw new ValidationException(string.Format(LocalizedText.UserValidator_ExceptionFormat_NoUserDoBSet, user.UserNumber));
				}

				// Validate that user number is unique, if required for the current domain
				if (userDomainSettings.IsUniqueUserNumberRequired)
				{
					Expression<Func<User, bool>> userNumberFilter = m => m.IsEnabled && !string.IsNullOrEmpty(m.UserNumber) && m.UserNumber == user.UserNumber;

					// The pending users of this domain are merged with matching stored users, then
					// filtered with the same predicate and grouped by number. For example, two
					// users sharing number "A1" form a group of two, and the save fails.
					var userNumberConflict = group
						.Union(dbContext.Users.Where(userNumberFilter))
						.Where(userNumberFilter.Compile())
						.GroupBy(m => m.UserNumber)
						.Where(g => g.Count() > 1);

					if (userNumberConflict.Any())
					{
						throw new ValidationException(string.Format(LocalizedText.UserValidator_ExceptionFormat_DuplicateUserNumber, user.UserNumber));
					}
				}

				// Validate DoB & FullName are unique together between enabled users
				Expression<Func<User, bool>> nameFilter = m => m.IsEnabled && !string.IsNullOrEmpty(m.FirstName) && m.FirstName == user.FirstName && m.MiddleName == user.MiddleName && m.LastName == user.LastName && m.DoB == user.DoB;

				// Only enabled users with a non-empty first name whose first, middle and last
				// names and DoB all match the current user are compared. Any group of two or more
				// fails.
				var nameConflict = group
					.Union(dbContext.Users.Where(nameFilter))
					.Where(nameFilter.Compile())
					.GroupBy(m => new
					{
						FullName = m.FullName,
						DoB = m.DoB
					})
					.Where(g => g.Count() > 1);

				if (nameConflict.Any())
				{
					throw new ValidationException(string.Format(LocalizedText.UserValidator_ExceptionFormat_DuplicateUserNameAndDoB, user.DoB?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), user.FullName));
				}

				// Validate secondary ID
				Expression<Func<User, bool>> secondaryIdFilter = m => m.IsEnabled && !string.IsNullOrEmpty(m.SecondaryId) && m.SecondaryId == user.SecondaryId;

				// Empty secondary ids are excluded by the filter, so users without one never
				// conflict with each other.
				var secondaryIdConflict = group
					.Union(dbContext.Users.Where(secondaryIdFilter))
					.Where(secondaryIdFilter.Compile())
					.GroupBy(m => m.SecondaryId)
					.Where(g => g.Count() > 1);

				if (secondaryIdConflict.Any())
				{
					throw new ValidationException(string.Format(LocalizedText.UserValidator_DuplicateSecondaryId_ExceptionFormat, LocalizedText.User_SecondaryId, user.SecondaryId));
				}

				// Validate that email address is unique
				var entry = validationRequest.Entries.First(m => m.Entity == user);
				// The email check runs only for new users or when EmailAddress itself was
				// modified. This means an unchanged address is not rechecked.
				if (entry.State == EntityState.Added || entry.Property(nameof(User.EmailAddress)).IsModified())
				{
					var normalizedEmailAddress = user.EmailAddress?.ToUpperInvariant();
					if (!string.IsNullOrEmpty(normalizedEmailAddress))
					{
						// Matching is case-insensitive. A match counts if it is in the same domain
						// or in a user with an empty DomainId, and the user's own ID is excluded.
						Func<User, bool> addressConflict = m => (m.EmailAddress != null && m.EmailAddress.ToUpper() == normalizedEmailAddress && (m.DomainId == user.DomainId || m.DomainId == Guid.Empty) && m.ID != user.ID);

						if (group.Any(addressConflict))
						{
							throw new ValidationException(string.Format(LocalizedText.UserValidator_ExceptionFormat_DuplicateEmailAddress, user.EmailAddress));
						}

						var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

						// This query runs on the scoped full-access context rather than on the
						// dbContext passed in. Pending users were already checked against the
						// group above.
						if (db.Users.Any(addressConflict))
						{
							throw new ValidationException(string.Format(LocalizedText.UserValidator_ExceptionFormat_DuplicateEmailAddress, user.EmailAddress));
						}
					}
				}
			}
		}
	}
}
