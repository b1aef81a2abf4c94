using System;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// An entity stored in a <see cref="ITableStorage"/>, keyed by its timestamp.
    /// </summary>
    public interface IStorageEntity
    {
        /// <summary>
        /// Gets or sets the timestamp (UTC) that keys the entity.
        /// </summary>
        DateTime Timestamp { get; set; }
    }
}
