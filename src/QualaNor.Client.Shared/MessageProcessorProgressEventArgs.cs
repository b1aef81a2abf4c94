/*
 * Carries the measurements a processing step handled as the payload of a Progress event; the
 * params constructor accepts one measurement, several, or none.
 */
using QualaNor.Providers;

namespace QualaNor.Client.Shared
{
    public class MessageProcessorProgressEventArgs
    {
        public MessageProcessorProgressEventArgs(params Measurement[] measurements)
        {
            this.ProcessedMeasurements = measurements;
        }

        public Measurement[] ProcessedMeasurements { get; set; }
    }
}
