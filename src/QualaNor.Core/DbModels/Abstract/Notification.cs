/*
 * Abstract record of one notification for a target. It holds SMS and email content along with the
 * delivery status, attempt count and last error message. Subclasses define Source. Timestamp is
 * not stored separately and mirrors the base entity's DateCreated.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.TableStorage;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    public abstract class Notification : DbEntity
    {
        protected Notification()
        {
        }

        [Display("Notification_Source", typeof(LocalizedText))]
        public abstract object Source { get; }

        /// <summary>
        /// A read-only alias, so it can never differ from the creation time.
        /// </summary>
        [Display("Notification_Timestamp", typeof(LocalizedText))]
        public DateTimeOffset Timestamp { get { return DateCreated; } }

        /// <summary>
        /// Non-nullable, so a notification that has never been attempted holds
        /// default(DateTimeOffset) here rather than null.
        /// </summary>
        public DateTimeOffset DateSendAttempted { get; set; }

        /// <summary>
        /// Foreign key for Target; because it is not nullable, each notification refers to a
        /// target.
        /// </summary>
        public Guid TargetId { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("Notification_Target", typeof(LocalizedText))]
        public virtual NotificationTarget Target { get; set; }

        [Display("Notification_SmsBody", typeof(LocalizedText))]
        public string SmsBody { get; set; }

        [Display("Notification_EmailSubject", typeof(LocalizedText))]
        public string EmailSubject { get; set; }

        [Display("Notification_EmailHtmlContent", typeof(LocalizedText))]
        public string EmailHtmlContent { get; set; }

        [Display("Notification_EmailTextContent", typeof(LocalizedText))]
        public string EmailTextContent { get; set; }

        [Display("Notification_Status", typeof(LocalizedText))]
        public NotificationState Status { get; set; }

        [Display("Notification_AttemptCount", typeof(LocalizedText))]
        public int AttemptCount { get; set; }
        
        [Display("Notification_ErrorMessage", typeof(LocalizedText))]
        public string ErrorMessage { get; set; }

        [Display("Notification_TargetUrl", typeof(LocalizedText))]
        public string TargetUrl { get; set; }
    }
}
