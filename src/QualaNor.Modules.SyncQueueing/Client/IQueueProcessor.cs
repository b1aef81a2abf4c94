/*
 * Queue processor that is started, stopped and finally disposed.
 */
namespace QualaNor.Modules.SyncQueueing.Client;

public interface IQueueProcessor : IDisposable
{
    void StartProcessing();
    void StopProcessing();
}
