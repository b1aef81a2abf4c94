/*
 * Abstract scope-managed trigger that links a sensor type to the sensors it watches, the telemetry
 * events it raised and the notification targets to alert. Subclasses supply GetDisplayName, and
 * Validate checks only that a sensor type id is set. The navigation collections are hidden from
 * JSON so that serializing a trigger does not loop back through its children.
 */
using System;
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using System.Collections;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    [Display("EventTrigger", typeof(LocalizedText))]
    [CollectionDisplay("EventTriggers", typeof(LocalizedText))]
    public abstract class EventTrigger : ScopeManagedEntity, IValidatableEntity
    {
        /// <summary>
        /// The collections start as empty lists, so code can add to them on a new instance without
        /// a null check; Priority starts at Normal unless it is set afterwards.
        /// </summary>
        public EventTrigger()
        {
            events = new List<TelemetryEvent>();
            notificationTargets = new List<NotificationTarget>();
            sensors = new List<Sensor>();
            Priority = EventPriority.Normal;
        }

        [Display("EventTrigger_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        [Display("EventTrigger_Priority", typeof(LocalizedText))]
        public EventPriority Priority { get; set; }

        [Display("EventTrigger_SensorType", typeof(LocalizedText))]
        public TimeSpan? AutoCloseTimeout { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("EventTrigger_SensorType", typeof(LocalizedText))]
        public virtual SensorType SensorType { get; set; }

        /// <summary>
        /// Foreign key for SensorType; it is Guid.Empty on a new instance until assigned, which
        /// Validate rejects.
        /// </summary>
        public Guid SensorTypeId { get; set; }

        [Display("EventTrigger_EventInstructions", typeof(LocalizedText))]
        public string EventInstructions { get; set; }

        /// <summary>
        /// The backing fields let the constructor seed empty lists, while the virtual property
        /// setters can still replace them.
        /// </summary>
        ICollection<Sensor> sensors;
        [JsonIgnore]
        public virtual ICollection<Sensor> Sensors
        {
            get
            {
                return sensors;
            }
            set
            {
                sensors = value;
            }
        }

        ICollection<TelemetryEvent> events;
        [JsonIgnore]
        public virtual ICollection<TelemetryEvent> Events
        {
            get
            {
                return events;
            }
            set
            {
                events = value;
            }
        }

        ICollection<NotificationTarget> notificationTargets;
        [JsonIgnore]
        public virtual ICollection<NotificationTarget> NotificationTargets
        {
            get
            {
                return notificationTargets;
            }
            set
            {
                notificationTargets = value;
            }
        }

        /// <summary>
        /// Each concrete trigger supplies its own label; ToString returns Name instead.
        /// </summary>
        public abstract string GetDisplayName();

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Virtual, so subclasses can add checks; the sensor type requirement holds in a subclass
        /// only if its override calls this base method.
        /// </summary>
        public virtual void Validate()
        {
            if (SensorTypeId == Guid.Empty)
                throw new ValidationException(LocalizedText.EventTrigger_Exception_SensorTypeRequired);
        }
    }
}
