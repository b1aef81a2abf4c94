/*
 * Start and stop contract for a service that exposes its state. The state enum starts at None and
 * also includes Faulted and LocalServerConflict.
 */
using System.Threading.Tasks;

namespace BraviTra.Core.Services
{
    public interface IQualaNorService
    {
        public QualaNorServiceState Status { get; }

        public Task Start();

        public Task Stop();
    }

    public enum QualaNorServiceState
    {
        None,
        Starting,
        Started,
        Stopping,
        Stopped,
        Faulted,
        LocalServerConflict,
    }
}
