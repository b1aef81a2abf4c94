/*
 * Builds a query string from the continuation values that are set. For NextPartitionKey "p1" and
 * NextRowKey "r2" it gives "NextPartitionKey=p1&NextRowKey=r2", and when none are set it gives an
 * empty string.
 */
using System.Linq;
using System.Reflection;

namespace QualaNor.TableStorage.Azure.Internal
{
    internal class ContinuationToken
    {
        public string NextTableName { get; set; }
        public string NextPartitionKey { get; set; }
        public string NextRowKey { get; set; }

        public string GetQuery()
        {
            var props = typeof(ContinuationToken).GetRuntimeProperties().ToDictionary(m => m.Name, m => m.GetValue(this)).Where(m => m.Value != null).Select(m => string.Format("{0}={1}", m.Key, m.Value));
            var query = string.Join("&", props);

            return query;
        }
    }
}
