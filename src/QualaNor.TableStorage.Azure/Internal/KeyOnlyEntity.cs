/*
 * A minimal entity carrying only a partition key and a timestamp, shown as "key - timestamp".
 */
using System;

namespace QualaNor.TableStorage.Azure.Internal
{
    internal class KeyOnlyEntity : IStorageEntity
    {
        public string PartitionKey { get; set; }

        public DateTime Timestamp { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - {1}", PartitionKey, Timestamp);
        }
    }
}
