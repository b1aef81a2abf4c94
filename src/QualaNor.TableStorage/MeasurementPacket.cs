using System;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A packet of measurements from a sensor for a handler.
    /// </summary>
    public class MeasurementPacket
    {
        /// <summary>
        /// Gets or sets the source Node of this data.
        /// </summary>
        public Guid SensorID { get; set; }

        /// <summary>
        /// Gets or sets the details of the handler.
        /// </summary>
        public HandlerInfo HandlerInfo { get; set; }

        /// <summary>
        /// Gets or sets the storage entities being stored.
        /// </summary>
        public IStorageEntity[] Measurements { get; set; }
    }
}
