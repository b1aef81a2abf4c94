/*
 * Writes a MeasurementPacket together with an isAlarmed flag and completes with a bool.
 */
using QualaNor.TableStorage;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers;

public interface ITableStorageQueueWriter
{
    Task<bool> Write(MeasurementPacket handlerResult, bool isAlarmed);
}
