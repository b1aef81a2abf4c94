/*
 * Carries the outcome of one read: a success flag, a state, the sensor result and any error.
 */
using QualaNor.SensorTypes;

namespace BraviTra.Reader
{
    public enum EpdState
    {
        /// <summary>
        /// Zero, so a new result starts in this state.
        /// </summary>
        ReadNotCompleted = 0,
        Issued,
        NotIssued,
        Faulty
    }

    public class EpdReadResult
    {
        public bool Success { get; set; }
        public EpdState State { get; set; }
        public IEpdResult Result { get; set; }
        public Exception Error { get; set; }
    }
}
