/*
 * DbContext that captures added, deleted and modified entities before each save and, once the save
 * returns, publishes them through ObservableDbTracker.InvokeSavedChanges. Capture has to come
 * before the base save, because a save that accepts changes resets those entity states. Nothing is
 * captured or published when CanInvokeChanges returns false.
 */
using Sylenix.Observable.EventArguments;
using SavedChangesEventArgs = Sylenix.Observable.EventArguments.SavedChangesEventArgs;
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data.Entity;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.Observable
{

	public class ObservableDbContext : DbContext, IObservableDbContext
	{

		public ObservableDbContext()
			: base()
		{
		}

		public ObservableDbContext(DbContextOptions options)
	: base(options)
		{

		}

		/// <summary>
		/// Calls the base save directly, which skips both capture and publication.
		/// </summary>
		public int DirectSave()
		{
			return base.SaveChanges(true);
		}

		public override async Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default(CancellationToken))
		{
			var args = BeforeSaveChanges();
			// If the save throws, AfterSaveChanges is never reached and no event is raised.
			var value = await base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken).ConfigureAwait(false);
			AfterSaveChanges(args);
			return value;

		}
		public override int SaveChanges(bool acceptAllChangesOnSuccess)
		{
			var args = BeforeSaveChanges();
			var value = base.SaveChanges(acceptAllChangesOnSuccess);
			AfterSaveChanges(args);
			return value;
		}

		private SavedChangesEventArgs BeforeSaveChanges()
		{
			if (ObservableDbTracker.CanInvokeChanges.Invoke())
			{
				return ChangeTracker.GetSavedChangesEventArgs();
			}
			return null;
		}

		private void AfterSaveChanges(SavedChangesEventArgs args)
		{
			if (args != null)
			{
				ObservableDbTracker.InvokeSavedChanges(this, args);
			}
		}

	}
}
