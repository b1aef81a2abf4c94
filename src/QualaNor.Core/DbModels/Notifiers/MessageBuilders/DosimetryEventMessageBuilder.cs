/*
 * Builds the subject and plain-text body of notification emails for dosimetry events, plugging
 * into the EventMessageBuilder base with the email options and Razor renderer it is constructed
 * with. Both texts name the event and the sensor's full display name.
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
    public class DosimetryEventMessageBuilder : EventMessageBuilder<DosimetryEvent>
    {
        public DosimetryEventMessageBuilder(IOptionsMonitor<EmailOptions> emailOptions, RazorRenderer razorRenderer) :
            base(emailOptions, razorRenderer)
        {
        }
        protected override string BuildSubject(DosimetryEvent evt)
        {
            return $"New event: {evt.Name} - {evt.Sensor.GetFullDisplayName()}";
        }
        protected override string BuildContent(DosimetryEvent evt)
        {
            // The body joins the description sentence and the sensor name with a line feed
            // followed by a carriage return.
            return $"{evt.Name} event has been created due to {evt.Description}.\n\r{evt.Sensor.GetFullDisplayName()}";
        }
    }
}
