/*
 * Bundles a RocksDB database with its size-limit compaction filter so one owner can dispose both
 * together.
 */
using System;
using RocksDbSharp;

namespace QualaNor.TableStorage.RocksDb
{
    internal sealed class RocksDbSharedInstance : IDisposable
    {
        public RocksDbSharp.RocksDb Database { get; }

        public SizeLimitCompactionFilter CompactionFilter { get; }

        public RocksDbSharedInstance(
            RocksDbSharp.RocksDb database,
            SizeLimitCompactionFilter compactionFilter)
        {
            // Both arguments are required, so after construction neither property is null.
            Database = database
                ?? throw new ArgumentNullException(nameof(database));

            CompactionFilter = compactionFilter
                ?? throw new ArgumentNullException(nameof(compactionFilter));
        }

        public void Dispose()
        {
            // The database is disposed before the compaction filter.
            Database?.Dispose();
            CompactionFilter?.Dispose();
        }
    }
}
