using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A default implementation of <see cref="ITableStorage"/> that can be used as a base implementation.
    /// </summary>
    public abstract class TableStorageBase : ITableStorage
    {
        /// <summary>
        /// Specifies the amount of time that an insert operation can take before generating a warning.
        /// </summary>
        protected static readonly TimeSpan INSERT_WARNING_TIMEOUT = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Retrieves the most recent measurements for the specified sensor.
        /// </summary>
        /// <param name="handlerInfo">The handler.</param>
        /// <param name="sensorId">The identifier of the sensor.</param>
        /// <param name="take">The number of measurements to take.</param>
        /// <returns>The most recent measurements matching the query parameters.</returns>
        public abstract Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take);

        /// <summary>
        /// Stores the specified providerresult in a <see cref="ITableStorage"/>.
        /// </summary>
        /// <param name="providerresult">The providerresult to store.</param>
        /// <returns>A task that represents the operation.</returns>
        public abstract Task Insert(MeasurementPacket providerresult);

        /// <summary>
        /// Deletes the specified packet from a <see cref="ITableStorage"/>.
        /// </summary>
        /// <param name="providerresult">The measurement packet.</param>
        /// <returns>A task that represents the operation.</returns>
        public abstract Task Delete(MeasurementPacket providerresult);

        /// <summary>
        /// Deletes the measurements with keys in the specified range from a <see cref="ITableStorage"/>.
        /// </summary>
        /// <param name="handlerInfo">The handler.</param>
        /// <param name="sensorId">The sensor ID.</param>
        /// <param name="from">The earliest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="to">The latest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="includeStartKey">True to include the start key in the search.</param>
        /// <param name="includeStopKey">True to include the end key in the search.</param>
        /// <returns>A task that represents the operation.</returns>
        public abstract Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true);

        /// <summary>
        /// Retrieves measurements with keys in the specified range from a <see cref="ITableStorage"/>.
        /// </summary>
        /// <param name="handlerInfo">The handler.</param>
        /// <param name="sensorId">The sensor ID.</param>
        /// <param name="from">The earliest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="to">The latest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="includeStartKey">True to include the start key in the search.</param>
        /// <param name="includeStopKey">True to include the end key in the search.</param>
        /// <param name="take">The maximum number to measurements to retrieve.</param>
        /// <returns>The measurements matching the query parameters.</returns>
        public abstract Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null);

        /// <summary>
        /// Counts the entities.
        /// </summary>
        /// <param name="handlerInfo">The handler.</param>
        /// <param name="sensorId">The sensor ID.</param>
        /// <param name="from">The earliest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="to">The latest key inclusive, or <see langword="null"/> to auto-detect.</param>
        /// <param name="includeStartKey">True to include the start key in the search.</param>
        /// <param name="includeStopKey">True to include the end key in the search.</param>
        /// <returns>The number of entities in the specified date range.</returns>
        public abstract Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true);

        /// <summary>
        /// Gets a logger instance for a given implementation of <see cref="IStorageEntity"/>.
        /// </summary>
        /// <param name="measurementType">Type of the measurement.</param>
        /// <returns>The <see cref="ILogger"/> for the specified <see cref="IStorageEntity"/>.</returns>
        protected ILogger GetLogger(Type measurementType)
        {
            // A store handling LogMessage gets a DummyLogger instead of its own logger. Any other
            // type, including null, gets the logger for GetType(), which is the concrete subclass
            // rather than TableStorageBase.
            var logger = (measurementType != null && measurementType == typeof(LogMessage)) ? new DummyLogger() : LogHelper.GetLogger(GetType());
            return logger;
        }
    }
}
