/*
 * A notification produced by a report subscription, which serves as its Source; the subscription
 * navigation is left out of JSON while its ID is kept.
 */
using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.Notifications;

[JSViewModel]
public class ReportNotification : Notification
{
    public Guid ReportSubscriptionId { get; set; }
    
    [JsonIgnore]
    public virtual ReportSubscription ReportSubscription { get; set; }
    
    [Display("Notification_Source", typeof(LocalizedText))]
    public override object Source => this.ReportSubscription;
}
