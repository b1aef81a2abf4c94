/*
 * Runs the validator before each parameterless save and offers a sync save that stamps syncable
 * entities first. SaveChanges goes through ValidateAndSaveChanges, which calls
 * Validator.ValidateChanges and then the virtual SaveChanges overload. That overload ends in the
 * base save, so subclasses can act between validation and writing.
 */
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database.SavePipeline;
using System;
using System.Linq;
using Sylenix.Observable.EntityFramework.Extensions;

namespace QualaNor.Core.Database
{
	public abstract class ValidatableDbContext<TDbContext> : PipelineDbContext
		where TDbContext : DbContext
	{
		public abstract DbValidator<TDbContext> Validator { get; }

		protected ValidatableDbContext(DbContextOptions options, SaveChangesPipeline pipeline)
			: base(options, pipeline)
		{
		}

		/// <summary>
		/// Performs the final step of database validation and saves the changes to the database.
		/// </summary>
		public override int SaveChanges()
		{
			return ValidateAndSaveChanges();
		}

		public int SyncSaveChanges(Guid? syncSourceId)
		{
			// One timestamp is taken so that every stamped entity and the validation request share
			// the same instant.
			var now = DateTimeOffset.UtcNow;

			if (syncSourceId.HasValue)
				foreach (var entry in ChangeTracker.Entries<ISyncableEntity>())
				{
					// New entries get both the created and modified stamps, modified entries get
					// only the modified stamp, and unchanged entries get none.
					if (entry.State == EntityState.Added)
					{
						entry.Entity.DateSyncCreated = now;
						entry.Entity.DateSyncModified = now;
						if (syncSourceId.HasValue)
						{
							entry.Entity.SyncSourceCreatedId = syncSourceId.Value;
							entry.Entity.SyncSourceModifiedId = syncSourceId.Value;
						}
					}
					else if (entry.IsModified())
					{
						entry.Entity.DateSyncModified = now;
						if (syncSourceId.HasValue)
							entry.Entity.SyncSourceModifiedId = syncSourceId.Value;
					}
				}

			// The snapshot is taken after stamping, so the request sees the updated entries.
			var entries = ChangeTracker.Entries().ToArray();
			var validationRequest = new DbValidationRequest(now, entries);

			return SaveChanges(validationRequest);
		}

		protected int ValidateAndSaveChanges(DbValidationRequest? validationRequest = null)
		{
			// First, perform actions to modify the database for consistency
			if (validationRequest is not null)
				Validator.ValidateChanges(validationRequest);
			else
				Validator.ValidateChanges();

			// Now save the changes to the database
			var result = SaveChanges(validationRequest);

			return result;
		}

		protected virtual int SaveChanges(DbValidationRequest? validationRequest)
		{
			// Calling base here rather than the parameterless override avoids looping back into
			// validation.
			return base.SaveChanges();
		}
	}
}
