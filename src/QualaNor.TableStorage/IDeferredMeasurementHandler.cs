using System.Threading.Tasks;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A handler that processes measurement packets after they have left the priority handlers.
    /// </summary>
    public interface IDeferredMeasurementHandler
    {
        /// <summary>
        /// Processes the packet; the result reports whether it was handled.
        /// </summary>
        Task<bool> Process(MeasurementPacket packet);
    }
}
