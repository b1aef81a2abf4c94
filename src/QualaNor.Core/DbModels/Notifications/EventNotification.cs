/*
 * A notification raised for an Event, with that event serving as its Source.
 */
using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.Notifications;

[JSViewModel]
public class EventNotification : Notification
{
    public Guid EventId { get; set; }
    
    /// <summary>
    /// The JsonProperty attribute makes Newtonsoft.Json serialize this internal property, which it
    /// would otherwise skip as non-public.
    /// </summary>
    [JsonProperty]
    internal EventNotificationType? PendingEventType { get; set; }

    [JsonIgnore]
    [Display("EventNotification_Event", typeof(LocalizedText))]
    public virtual Event Event { get; set; }
    
    [Display("Notification_Source", typeof(LocalizedText))]
    public override object Source => this.Event;
}
