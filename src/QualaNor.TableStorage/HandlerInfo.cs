/*
 * Describes a storage handler by name, stored type and provider measurement type, optionally
 * wrapping an inner handler, and builds measurement packets tagged with itself. Equals and
 * GetHashCode compare all four properties and recurse through the inner chain, so separately built
 * handlers with equal values match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.TableStorage
{
    public class HandlerInfo
    {
        public HandlerInfo()
        {
        }

        /// <summary>
        /// Only the inner handler's ProviderMeasurementType is copied; Name and StorageType stay
        /// null until set. A null inner throws.
        /// </summary>
        public HandlerInfo(HandlerInfo inner)
        {
            InnerHandler = inner ?? throw new ArgumentNullException(nameof(inner));
            ProviderMeasurementType = inner.ProviderMeasurementType;
        }

        public string Name { get; set; }

        public Type StorageType { get; set; }

        public Type ProviderMeasurementType { get; set; }

        public HandlerInfo InnerHandler { get; set; }

        public MeasurementPacket CreatePacket(Guid sensorId, IStorageEntity entity)
        {
            return CreatePacket(sensorId, new[] { entity });
        }

        public MeasurementPacket CreatePacket(Guid sensorId, IEnumerable<IStorageEntity> entities)
        {
            // ToArray copies the entities when the packet is built, so later changes to the source
            // sequence do not reach it.
            return new MeasurementPacket
            {
                SensorID = sensorId,
                HandlerInfo = this,
                Measurements = entities.ToArray()
            };
        }

        public override string ToString()
        {
            if (InnerHandler == null)
            {
                return Name;
            }

            // Recurses through the chain; an outer "A" wrapping "B" gives "A: B".
            return $"{Name}: {InnerHandler}";
        }

        public override bool Equals(object obj)
        {
            return obj is HandlerInfo other
                && string.Equals(Name, other.Name)
                && Equals(StorageType, other.StorageType)
                && Equals(ProviderMeasurementType, other.ProviderMeasurementType)
                && Equals(InnerHandler, other.InnerHandler);
        }

        public override int GetHashCode()
        {
            return Tuple.Create(Name, StorageType, ProviderMeasurementType, InnerHandler).GetHashCode();
        }
    }
}
