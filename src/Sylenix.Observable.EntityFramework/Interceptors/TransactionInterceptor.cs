/*
 * Turns Entity Framework Core's transaction interception callbacks into two events, Committed and
 * RollingBack, each carrying the DbTransaction. The shared Instance can be added to the
 * interceptors of several contexts, and its handlers then hear about the transactions of each of
 * them. The async overrides call the sync ones, so each event is raised the same way whether the
 * transaction ends synchronously or asynchronously.
 */
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Sylenix.Observable.EntityFramework.Interceptors.EventArguments;

namespace Sylenix.Observable.EntityFramework.Interceptors
{
	public delegate void TransactionCommittedEventHandler(TransactionInterceptor sender, TransactionEventArgs e);

	public delegate void TransactionRollingBackEventHandler(TransactionInterceptor sender, TransactionEventArgs e);

	/// <summary>
	/// Announces when a context's transaction has committed or is about to roll back. One instance
	/// serves every context that adds it to its interceptors.
	/// </summary>
	public class TransactionInterceptor : DbTransactionInterceptor
	{
		public static TransactionInterceptor Instance { get; } = new TransactionInterceptor();

		public event TransactionCommittedEventHandler Committed;

		public event TransactionRollingBackEventHandler RollingBack;

		/// <summary>
		/// EF Core calls this after the commit has succeeded. With no handler attached, nothing
		/// happens.
		/// </summary>
		public override void TransactionCommitted(DbTransaction transaction, TransactionEndEventData eventData)
			=> Committed?.Invoke(this, new TransactionEventArgs(transaction));

		public override Task TransactionCommittedAsync(DbTransaction transaction, TransactionEndEventData eventData, CancellationToken cancellationToken = default)
		{
			TransactionCommitted(transaction, eventData);
			return Task.CompletedTask;
		}

		public override InterceptionResult TransactionRollingBack(DbTransaction transaction, TransactionEventData eventData, InterceptionResult result)
		{
			RollingBack?.Invoke(this, new TransactionEventArgs(transaction));
			// Returning the given result unchanged lets the rollback go ahead, so handlers are
			// only notified and the interceptor never suppresses the rollback.
			return result;
		}

		public override ValueTask<InterceptionResult> TransactionRollingBackAsync(DbTransaction transaction, TransactionEventData eventData, InterceptionResult result, CancellationToken cancellationToken = default)
			=> new ValueTask<InterceptionResult>(TransactionRollingBack(transaction, eventData, result));
	}
}
