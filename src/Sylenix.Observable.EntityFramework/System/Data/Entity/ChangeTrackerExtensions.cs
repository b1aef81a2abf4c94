/*
 * Builds the SavedChangesEventArgs that ObservableDbContext publishes. It lists added entities,
 * deleted entities and modified entries, and describes each modified entry with a
 * DbEntityModifiedEventArgs. The owner of any changed entry, as found by FindOwnerEntry, is also
 * reported as modified unless that owner is itself added or deleted. Old values come from a fresh
 * database read where possible, and from the tracker's original values otherwise.
 */
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.EventArguments;
using SavedChangesEventArgs = Sylenix.Observable.EventArguments.SavedChangesEventArgs;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace System.Data.Entity
{
    public static class ChangeTrackerExtensions
	{
		private static ILogger log
		{
			get
			{
				return LogHelper.GetLogger(typeof(ChangeTrackerExtensions));
			}
		}
		public static SavedChangesEventArgs GetSavedChangesEventArgs(this ChangeTracker changeTracker)
		{
			// Entries() also returns unchanged entries; the three lists below pick out only the
			// states of interest.
			var changedAndDeleted = changeTracker.Entries().ToList();
			var added = changedAndDeleted.Where(m => m.State == EntityState.Added).Select(m => m.Entity).ToList();
			var deleted = changedAndDeleted.Where(m => m.State == EntityState.Deleted).Select(m => m.Entity).ToList();
			var modified = changedAndDeleted.Where(m => m.IsModified()).Select(m => CreateModifiedArgs(m)).ToList();

			foreach (EntityEntry modifiedEntity in changedAndDeleted.Where(m => m.State.Equals(EntityState.Added) || m.State.Equals(EntityState.Deleted) || m.IsModified()))
			{
				var ownerEntry = modifiedEntity.FindOwnerEntry(changedAndDeleted);
				if (ownerEntry != null)
				{
					// These checks keep each owner to one report. For example, an owner with two
					// changed children is added to modified only for the first child.
					if (!deleted.Contains(ownerEntry.Entity) && !added.Contains(ownerEntry.Entity))
					{
						if (!modified.Select(m => m.Entity).Contains(ownerEntry.Entity))
						{
							var modifiedArgs = CreateModifiedArgs(ownerEntry);
							modified.Add(modifiedArgs);
						}
					}
				}
			}


			var retVal = new SavedChangesEventArgs()
			{
				NewItems = added,
				OldItems = deleted,
				ModifiedItems = modified,
				RelationshipChanges = changeTracker.GetRelationshipChanges().ToList(),

			};

			return retVal;
		}
		public static IEnumerable<DbRelationshipModifiedEventArgs> GetRelationshipChanges(this ChangeTracker changeTracker)
		{
			changeTracker.DetectChanges();

			IEnumerable<DbRelationshipModifiedEventArgs> retVal = Enumerable.Empty<DbRelationshipModifiedEventArgs>();
			return retVal;
		}

		public static DbEntityModifiedEventArgs CreateModifiedArgs(EntityEntry entry)
		{

			var currentValuesDictionary = entry.Entity.AsDictionary();
			object originalEntity;
			// Queries the database for the row's current values. A null result means no matching
			// row was found, and the code falls back to the tracker's original values.
			var originalValues = entry.GetDatabaseValues();
			try
			{
				if (originalValues != null)
				{
					originalEntity = originalValues.ToObject();
				}
				else
				{
					log.Warn(m => m("Unable to get up-to-date original values from change tracking. Database values are null. Falling back to best effort."));
					originalEntity = entry.OriginalValues.ToObject();
				}

			}
			catch (Exception ex)
			{
				log.Warn(m => m("Unable to get up-to-date original values from change tracking. Falling back to best effort."), ex);
				originalEntity = entry.OriginalValues.ToObject();
			}
			var originalValuesDictionary = originalEntity.AsDictionary();


			var retVal = new DbEntityModifiedEventArgs
			{
				Entity = entry.Entity,
				OriginalEntity = originalEntity,

				ModifiedProperties = entry.Metadata.GetProperties()
					.Where(e => e.IsShadowProperty() == false)
					.Select(e => entry.Property(e.Name))
					.Where(p => p.IsModified)
					.SelectMany(p =>
					{
						var auditPropertyAttribute = p.Metadata.PropertyInfo?
							.GetCustomAttributes<ObservableDbMappingAttribute>(inherit: false)
							.FirstOrDefault();

						var propertyNames = new List<string>();
						// Example: Price is flagged modified and carries a mapping with
						// PropertyName Total and OverridesOriginalEvent false. This yields events
						// named Total and Price, and each event takes its values by that name from
						// the two dictionaries.
						if (auditPropertyAttribute != null)
						{
							propertyNames.Add(auditPropertyAttribute.PropertyName);
						}

						// Audit the original property if we aren't overriding it or if we aren't dealing with an attribute
						if (auditPropertyAttribute == null || auditPropertyAttribute.OverridesOriginalEvent == false)
						{
							propertyNames.Add(p.Metadata.Name);
						}

						var args = propertyNames.Select(propertyName => new Sylenix.CS.EventArguments.PropertyChangingEventArgs(propertyName)
						{
							OldValue = originalValuesDictionary[propertyName],
							NewValue = currentValuesDictionary[propertyName],
						});
						// Events whose old and new values are equal are dropped afterwards.
						// DistinctBy then keeps only the first event for each name.
						return args;
					})
					.Where(a => Equals(a.OldValue, a.NewValue) == false)
					.DistinctBy(e => e.PropertyName)
					.ToList(),
			};


			return retVal;

		}
	}
}
