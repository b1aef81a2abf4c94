/*
 * Keeps endpoint run states in one static, process-wide cache keyed by endpoint ID, so every
 * instance with the same ID reads the same state. Each entry also stores the endpoint's
 * DateModified, and a write that carries an older timestamp does not replace a newer entry.
 */
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Core.DbModels.Abstract;
using System;

namespace QualaNor.Core.DbModels.Endpoints
{
    public class EndpointStateManager
    {
        // Singleton instance
        public static EndpointStateManager Instance { get; } = new EndpointStateManager();

        public EndpointState GetState(Abstract.Endpoint endpoint)
        {
            var result = stateCache[endpoint.ID];
            // A null entry reads as Stopped.
            return result?.Item2 ?? EndpointState.Stopped;
        }

        public void SetState(Abstract.Endpoint endpoint, EndpointState newState)
        {
            var newValue = Tuple.Create(endpoint.DateModified, newState);
            stateCache
                .AddOrUpdate(endpoint.ID, newValue,
                    (key, existingValue) =>
                    {
                        // Ties go to the new value, so repeated writes from the same entity
                        // version take effect in call order. A write from an object with an
                        // earlier DateModified is dropped.
                        return (newValue.Item1 >= existingValue.Item1)
                            ? newValue
                            : existingValue;
                    });
        }

        private readonly ThreadSafeDictionary<Guid, Tuple<DateTimeOffset, EndpointState>> stateCache =
            new ThreadSafeDictionary<Guid, Tuple<DateTimeOffset, EndpointState>>();
    }
}
