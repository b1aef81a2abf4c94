/*
 * Convenience overloads that narrow range queries to one key or one newest entry, and read log
 * messages stored under the log handler with an empty sensor id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.TableStorage
{
    public static partial class ITableStorageExtensions
    {
        public static async Task<IStorageEntity> Select(this ITableStorage tableStorage, HandlerInfo handlerInfo, Guid sensorId, DateTime key)
        {
            // Using key for both bounds restricts the range to that key; the first entity, or null
            // when none match, is returned.
            var providerResults = await tableStorage.Select(handlerInfo, sensorId, key, key);
            return providerResults.ElementAtOrDefault(0);
        }

        /// <summary>
        /// Counts every entity stored for the sensor.
        /// </summary>
        public static Task<int> Count(this ITableStorage tableStorage, HandlerInfo handlerInfo, Guid sensorId)
        {
            // DateTime.MinValue with a null upper bound spans the whole key range.
            return tableStorage.Count(handlerInfo, sensorId, DateTime.MinValue, null);
        }

        public static async Task<IStorageEntity> GetMostRecent(this ITableStorage tableStorage, HandlerInfo handlerInfo, Guid sensorId)
        {
            var providerResults = await tableStorage.GetMostRecent(handlerInfo, sensorId, 1);
            return providerResults.FirstOrDefault();
        }

        public static async Task<LogMessage[]> GetLogs(this ITableStorage tableStorage, DateTime from, DateTime? to)
        {
            var logHandlerInfo = LogMessage.HandlerInfo;
            // All log messages share Guid.Empty as their sensor id. The Cast throws if the store
            // returns entities that are not LogMessage.
            var logs = await tableStorage.Select(logHandlerInfo, Guid.Empty, from, to);

            return logs.Cast<LogMessage>().ToArray();
        }

        public static async Task<LogMessage[]> GetLogs(this ITableStorage tableStorage, int take = 200)
        {
            var logHandlerInfo = LogMessage.HandlerInfo;
            // Reads the newest take entries, 200 when no count is given.
            var logs = await tableStorage.GetMostRecent(logHandlerInfo, Guid.Empty, take);

            return logs.Cast<LogMessage>().ToArray();
        }
    }
}
