/*
 * Builds email subjects and plain-text bodies for telemetry events through the EventMessageBuilder
 * base, wording both by whether the event is still open.
 */
using QualaNor.Core.DbModels.Notifiers.MessageBuilders.Abstractions;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Email;
using Sylenix.Serialization;
using QualaNor.Core.Senders.Email;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace QualaNor.Core.DbModels.Notifiers.MessageBuilders
{
    public class TelemetryEventMessageBuilder : EventMessageBuilder<TelemetryEvent>
    {
        public TelemetryEventMessageBuilder(IOptionsMonitor<EmailOptions> emailOptions, RazorRenderer razorRenderer) :
            base(emailOptions, razorRenderer)
        {
        }
        protected override string BuildSubject(TelemetryEvent evt)
        {
            // A closed event gets an "Event closed" subject; an open one gets the same "New event"
            // subject that dosimetry events use.
            if (!evt.IsOpen)
            {
                return $"Event closed: {evt.Name} - {evt.Sensor.GetFullDisplayName()}";
            }
            else
            {
                return $"New event: {evt.Name} - {evt.Sensor.GetFullDisplayName()}";
            }
        }
        protected override string BuildContent(TelemetryEvent evt)
        {
            // The closed-event body names only the event, with no description or sensor, while the
            // open-event body matches the dosimetry wording.
            if (!evt.IsOpen)
            {
                return $"{evt.Name} event has been closed.";
            }
            else
            {
                return $"{evt.Name} event has been created due to {evt.Description}.\n\r{evt.Sensor.GetFullDisplayName()}";
            }
        }
    }
}
