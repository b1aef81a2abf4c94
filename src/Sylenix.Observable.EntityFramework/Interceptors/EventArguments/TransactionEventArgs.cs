using System;
using System.Data.Common;

namespace Sylenix.Observable.EntityFramework.Interceptors.EventArguments
{
	/// <summary>
	/// The database transaction that was committed or is being rolled back.
	/// </summary>
	public class TransactionEventArgs : EventArgs
	{
		public TransactionEventArgs(DbTransaction transaction)
		{
			Transaction = transaction;
		}

		public DbTransaction Transaction { get; }
	}
}
