using System.Threading.Tasks;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A handler that processes measurement packets before they are queued for storage.
    /// </summary>
    public interface IPriorityMeasurementHandler
    {
        /// <summary>
        /// Processes the packet; the result reports whether it was handled.
        /// </summary>
        Task<bool> Process(MeasurementPacket packet);
    }
}
