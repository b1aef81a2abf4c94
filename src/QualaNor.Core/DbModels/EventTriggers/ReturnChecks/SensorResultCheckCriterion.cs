/*
 * Base class for one criterion of a SensorResultCheck. It names a sensor result property through
 * PropertyName; derived criteria read that property with GetValue and decide in Evaluate. It also
 * carries the sync timestamps and source IDs of a syncable entity.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks
{
    public abstract class SensorResultCheckCriterion : ISyncableEntity
    {
        public SensorResultCheckCriterion()
        {
            // The ID is assigned here, and DatabaseGenerated None stops the database from
            // replacing it.
            ID = Guid.NewGuid();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ID { get; set; }

        public DateTimeOffset DateCreated { get; set; }

        public DateTimeOffset DateModified { get; set; }

        public DateTimeOffset DateSyncCreated { get; set; }

        public DateTimeOffset DateSyncModified { get; set; }

        public Guid? SyncSourceCreatedId { get; set; }

        public Guid? SyncSourceModifiedId { get; set; }

        public string PropertyName { get; set; }

        [JsonIgnore]
        public virtual SensorResultCheck SensorResultCheck { get; set; }
        public Guid SensorResultCheckId { get; set; }

        protected T GetValue<T>(SensorResult sensorResult)
        {
            // Finds the property by reflection on the check's sensor type results type, so the
            // SensorResultCheck navigation and its SensorType must be loaded. The cast unboxes the
            // value, and a null property value gives null for a nullable T.
            var prop = SensorResultCheck.SensorType.ResultsType.GetProperty(PropertyName);
            var propertyValue = (T)prop.GetValue(sensorResult);
            return propertyValue;
        }
        public abstract bool Evaluate(SensorResult sensorResult);
    }
}
