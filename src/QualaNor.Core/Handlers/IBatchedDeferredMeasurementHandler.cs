/*
 * Extends the deferred measurement handler with ProcessBatch, which takes a read-only list of
 * MeasurementPackets and completes with a bool.
 */
using QualaNor.TableStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers;

public interface IBatchedDeferredMeasurementHandler : IDeferredMeasurementHandler
{
    Task<bool> ProcessBatch(IReadOnlyList<MeasurementPacket> packets);
}
