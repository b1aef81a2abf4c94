/*
 * Checks tracked entries before they are saved; every entry point funnels into
 * ValidateChanges(DbValidationRequest). That method rejects non-UTC DateTime values on added or
 * modified entries, then runs each changed entity's own Validate and ValidateRelatedEntities. For
 * every changed entry, deleted ones included, it also follows two-way foreign keys whose principal
 * side is a collection and validates the principal entity found in the same request.
 */
using System.Linq;
using Sylenix.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Core.Database.Validation.Abstractions
{
	public abstract class DbValidator<TDbContext>
		where TDbContext: DbContext
	{
		protected readonly TDbContext db;

		protected DbValidator(TDbContext dbContext)
		{
			this.db = dbContext;
		}

		public void ValidateChanges()
		{
			// Takes tracked entries of every state; unchanged ones are filtered out later.
			var entries = db.ChangeTracker.Entries().ToArray();
			ValidateEntries(entries);
		}
		public void ValidateEntry(EntityEntry entry)
		{
			ValidateEntries(new[] { entry });
		}
		public void ValidateEntries(EntityEntry[] entries)
		{
			var validationRequest = new DbValidationRequest(entries);
			ValidateChanges(validationRequest);
		}
		public virtual void ValidateChanges(DbValidationRequest validationRequest)
		{
			var entityEntries = validationRequest.Entries.Where(m => m.State == EntityState.Added || m.IsModified());
			foreach (var entry in entityEntries)
			{
				// Only a DateTime whose Kind is Utc passes; DateTime.Now (Kind Local) or a value
				// with Kind Unspecified throws, naming the type and property, while a null
				// DateTime? does not match.
				if (entry.Properties.Any(m => m.CurrentValue is DateTime { Kind: not DateTimeKind.Utc } created, out var failedPropertyValue))
				{
					throw new NotSupportedException($"{entry.Metadata.ClrType.Name}.{failedPropertyValue.Metadata.Name} must be in {TimeZoneInfo.Utc.DisplayName}.");
				}
			}

			var entriesThatAreNotUnchanged = validationRequest.Entries.Where(m => m.State != EntityState.Unchanged);
            foreach (var entry in entriesThatAreNotUnchanged)
            {
                // Deleted entities skip their own validation but still reach the foreign key walk
                // below.
                if (entry.State != EntityState.Deleted)
                {
                    if (entry.Entity is IValidatableEntity validatableEntity)
                    {
                        validatableEntity.Validate();
                    }
                    if (entry.Entity is IRelatedEntityValidatableEntity relatedValidatableEntity)
                    {
                        relatedValidatableEntity.ValidateRelatedEntities(db);
                    }
                }
                foreach (var foreignKey in entry.Metadata.GetForeignKeys().Where(m => m.PrincipalToDependent != null && m.DependentToPrincipal != null))
                {
                    var principalProperty = foreignKey.PrincipalToDependent!.PropertyInfo!;
                    var dependentPropertyType = foreignKey.DependentToPrincipal!.PropertyInfo!.PropertyType;
                    // Applies only when the principal's navigation is declared exactly as
                    // ICollection<T>; types such as List<T> do not match this generic definition.
                    if (principalProperty.PropertyType.IsGenericType && principalProperty.PropertyType.GetGenericTypeDefinition() == typeof(ICollection<>))
                    {
                        // Take the foreign key values for this dependency value
                        Func<IProperty, object?> getKeyMemberValue = m => m.PropertyInfo!.GetValue(entry.Entity);
                        // This entry's foreign key values are read once, and only when a candidate
                        // of the target type is compared; a single key column holding 5 gives [5].
                        var dependentKeyValue = new Lazy<object?[]>(() => foreignKey.Properties.Select(getKeyMemberValue).ToArray());

                        // Take all the entries that could be items in a collection where
                        //		member type is the same object type as dependent value
                        //		key property is equal to dependent value (principal == dependent)
                        var dependentEntry = validationRequest.Entries.Where(m => dependentPropertyType.IsAssignableFrom(m.Entity.GetType()))
                                                              .Where(m =>
                                                                         {
                                                                             // SequenceEqual compares with Equals, so a candidate
                                                                             // whose principal key is boxed 5 matches [5] and is
                                                                             // taken as the entity this entry points to.
                                                                             var getValueOnMemberValue = foreignKey.PrincipalKey.Properties.Select(n => n.PropertyInfo!.GetValue(m.Entity));
                                                                             var equals = getValueOnMemberValue.SequenceEqual(dependentKeyValue.Value);
                                                                             return equals;
                                                                         })
                                                              .FirstOrDefault();

                        // With no matching entry in the request, dependentEntry is null and
                        // nothing more is validated for this key.
                        if (dependentEntry?.Entity is IValidatableEntity validatableEntity)
                        {
                            validatableEntity.Validate();
                        }

                        if (dependentEntry?.Entity is IRelatedEntityValidatableEntity relatedValidatableEntity)
                        {
                            relatedValidatableEntity.ValidateRelatedEntities(db);
                        }
                    }
                }
            }
		}
	}
}
