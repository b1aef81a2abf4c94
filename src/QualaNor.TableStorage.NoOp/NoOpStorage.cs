/*
 * Implements every storage operation as a no-op: writes and deletes finish at once without keeping
 * anything, and every query answers as if no measurements were ever stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.TableStorage.NoOp
{
    public class NoOpStorage : TableStorageBase
    {
        public override Task Insert(MeasurementPacket measurementPacket)
        {
            // The packet is dropped, so a later Select or GetMostRecent will not see it.
            return Task.CompletedTask;
        }

        public override Task Delete(MeasurementPacket providerresult)
        {
            return Task.CompletedTask;
        }

        public override Task DeleteRange(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            // The range bounds and inclusion flags are ignored because there is nothing to remove.
            return Task.CompletedTask;
        }

        public override Task<IEnumerable<IStorageEntity>> GetMostRecent(HandlerInfo handlerInfo, Guid sensorId, int take)
        {
            // Returns an empty sequence whatever take is, so callers get no items rather than
            // null.
            return Task.FromResult(Enumerable.Empty<IStorageEntity>());
        }

        public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = default(int?))
        {
            return Task.FromResult(Enumerable.Empty<IStorageEntity>());
        }

        public override Task<int> Count(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true)
        {
            // Zero matches the empty result of Select for the same arguments, so counts and
            // queries stay consistent.
            return Task.FromResult(0);
        }
    }
}
