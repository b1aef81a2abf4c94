/*
 * Packages an engine, a table name and a query as a sequence. Each GetEnumerator call creates a
 * new TableEnumerator, so one result can be enumerated more than once.
 */
using System.Collections;
using DBreeze;
using DBreeze.Transactions;
using System;
using System.Collections.Generic;

namespace QualaNor.TableStorage.File.Internal
{
    internal class TableEnumerable : IEnumerable<IStorageEntity>
    {
        private readonly DBreezeEngine engine;
        private readonly string tableName;
        private readonly Func<Transaction, IEnumerable<IStorageEntity>> query;

        public TableEnumerable(DBreezeEngine engine, string tableName, Func<Transaction, IEnumerable<IStorageEntity>> query)
        {
            this.engine = engine;
            this.tableName = tableName;
            this.query = query;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator<IStorageEntity> IEnumerable<IStorageEntity>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Both interface implementations forward here, so generic and non-generic enumeration
        /// behave alike.
        /// </summary>
        private IEnumerator<IStorageEntity> GetEnumerator()
        {
            return new TableEnumerator(engine, tableName, query);
        }
    }
}
