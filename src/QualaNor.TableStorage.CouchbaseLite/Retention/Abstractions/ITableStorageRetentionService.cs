/*
 * The contract for a retention job, which is started with a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.TableStorage.Retention;

public interface ITableStorageRetentionService
{
    Task ExecuteAsync(CancellationToken cancellationToken);
}
