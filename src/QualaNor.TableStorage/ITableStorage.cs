using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// Stores the entities of each sensor and handler, keyed by timestamp.
    /// </summary>
    public interface ITableStorage
    {
        /// <summary>
        /// take caps how many of the latest entities are returned.
        /// </summary>
        Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take);

        Task Insert(MeasurementPacket providerresult);

        Task Delete(MeasurementPacket providerresult);

        /// <summary>
        /// The include flags decide whether entities exactly at from and to are removed; both
        /// default to true.
        /// </summary>
        Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true);

        Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null);

        Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true);
    }
}
