/*
 * Forwards ObservableDbTracker's SavedChanges notification, but holds it back while the saving
 * DbContext is inside a transaction. The static constructor subscribes once, on first use of the
 * class. With no open transaction the event is forwarded at once. With one, a pair of handlers on
 * TransactionInterceptor waits for that same DbTransaction: a commit forwards the event and a
 * rollback drops it.
 */
using Sylenix.Observable.EntityFramework.Interceptors;
using Sylenix.Observable.EntityFramework.Interceptors.EventArguments;
using Sylenix.Observable.EventArguments;
using SavedChangesEventArgs = Sylenix.Observable.EventArguments.SavedChangesEventArgs;
using Sylenix.Observable.Interfaces;
using System.Text.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Linq.Expressions;

namespace Sylenix.Observable.EntityFramework
{
	public static class EfObservableDbTracker
	{
		public static event SavedChangesEventHandler SavedChanges;

		static EfObservableDbTracker()
		{
			ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
		}

		private static void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
		{
			if (sender is DbContext context && context.Database.CurrentTransaction != null)
			{
				var dbTransaction = context.Database.CurrentTransaction.GetDbTransaction();

				// Both locals are declared before they are assigned so that each lambda can
				// unsubscribe the other. Whichever outcome fires first removes both handlers.
				TransactionCommittedEventHandler? committedHandler = null;
				TransactionRollingBackEventHandler? rollingBackHandler = null;
				committedHandler = (interceptor, args) =>
				{
					if (args.Transaction == dbTransaction)
					{
						TransactionInterceptor.Instance.Committed -= committedHandler;
						TransactionInterceptor.Instance.RollingBack -= rollingBackHandler;
						SavedChanges?.Invoke(sender, e);
					}
				};
				rollingBackHandler = (interceptor, args) =>
				{
					if (args.Transaction == dbTransaction)
					{
						TransactionInterceptor.Instance.Committed -= committedHandler;
						TransactionInterceptor.Instance.RollingBack -= rollingBackHandler;
					}
				};
				TransactionInterceptor.Instance.Committed += committedHandler;
				TransactionInterceptor.Instance.RollingBack += rollingBackHandler;
			}
			else
			{
				SavedChanges?.Invoke(sender, e);

			}
		}
	}
}
