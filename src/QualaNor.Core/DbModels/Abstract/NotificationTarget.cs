using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// Delivery destination tied to a trigger. The two flags choose whether sending happens on
    /// event creation, on close, or both.
    /// </summary>
    [JSViewModel]
    public abstract class NotificationTarget : ScopeManagedEntity
    {
        protected NotificationTarget()
        {
        }

        public bool NotifyOnCreate { get; set; }

        public bool NotifyOnClose { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual EventTrigger EventTrigger { get; set; }

        /// <summary>
        /// Null allows a target that is not attached to any trigger.
        /// </summary>
        public Guid? EventTriggerId { get; set; }
    }
}
