/*
 * One handler stage: Process takes a MeasurementPacket and completes with a bool. NextHandler
 * holds a settable delegate for passing a packet on, and GetHandlerInfo maps one HandlerInfo to
 * another.
 */
using QualaNor.TableStorage;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers;

public interface IHandler
{
    Task<bool> Process(MeasurementPacket handlerResult);
    System.Func<MeasurementPacket, Task> NextHandler { get; set; }
    HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo);
}
