/*
 * Runs a caller-supplied query over a DBreeze table inside one exclusive transaction and streams
 * its entities. The constructor opens the transaction and starts the query, and Dispose releases
 * both, so callers must dispose the enumerator to free the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DBreeze;
using DBreeze.Transactions;

namespace QualaNor.TableStorage.File.Internal
{
    internal class TableEnumerator : IEnumerator<IStorageEntity>
    {
        private readonly Transaction transaction;
        private readonly IEnumerator<IStorageEntity> enumerator;

        public TableEnumerator(DBreezeEngine engine, string tableName, Func<Transaction, IEnumerable<IStorageEntity>> query)
        {
            // The exclusive lock on tableName is taken before the query runs, so every read
            // happens under it.
            transaction = engine.GetTransaction(eTransactionTablesLockTypes.EXCLUSIVE, tableName);
            var enumerable = query(transaction);
            enumerator = enumerable.GetEnumerator();
        }

        void IDisposable.Dispose()
        {
            // The inner enumerator reads through the transaction, so it is disposed before the
            // transaction.
            enumerator.Dispose();
            transaction.Dispose();
        }

        public bool MoveNext()
        {
            var hasNext = enumerator.MoveNext();

            return hasNext;
        }

        public void Reset()
        {
            enumerator.Reset();
        }

        public IStorageEntity Current => enumerator.Current;

        object IEnumerator.Current => Current;
    }
}
