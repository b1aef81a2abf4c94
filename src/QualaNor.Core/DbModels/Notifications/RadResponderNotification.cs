/*
 * A notification tied to a sample point, which is its Source, and to an optional response. Besides
 * the linked RadResponderResponse, it keeps the raw request and response JSON as text.
 */
using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.Notifications;

[JSViewModel]
public class RadResponderNotification : Notification
{
    public Guid SamplePointId { get; set; }

    [JsonIgnore]
    [Display("RadResponderNotification_SamplePoint", typeof(LocalizedText))]
    public virtual SamplePoint SamplePoint { get; set; }

    /// <summary>
    /// Nullable, so a notification can be stored before any response is linked.
    /// </summary>
    public Guid? ResponseId { get; set; }

    [JsonIgnore]
    [Display("RadResponderNotification_Response", typeof(LocalizedText))]
    public virtual RadResponderResponse Response { get; set; }


    [Display("RadResponderNotification_ResponseJson", typeof(LocalizedText))]
    public string ResponseJson { get; set; }

    [Display("RadResponderNotification_RequestJson", typeof(LocalizedText))]
    public string RequestJson { get; set; }

    [Display("Notification_Source", typeof(LocalizedText))]
    public override object Source => this.SamplePoint;
}
