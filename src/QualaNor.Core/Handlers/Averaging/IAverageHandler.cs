/*
 * A deferred measurement handler that can also recalculate averages for one sensor of a given
 * type, starting from a given time.
 */
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using System;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.Averaging;
public interface IAverageHandler : IDeferredMeasurementHandler
{
    Task RecalculateAverages(SensorType sensorType, Guid sensorId, DateTime from);
}
