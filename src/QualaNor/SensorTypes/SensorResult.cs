/*
 * Base record of a dosemeter reading with sync bookkeeping. It carries a serial number, a
 * timestamp, a required Hp10 dose and an optional Hp07 dose. The constructor gives each new result
 * an ID and the current UTC time, so Validate fails only if those values are later overwritten
 * with their defaults.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    public abstract class SensorResult : IValidatableEntity, ISyncableEntity
    {
        protected SensorResult()
        {
            ID = Guid.NewGuid();
            // DateTime.UtcNow converts to a DateTimeOffset with a zero offset.
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// The database does not generate this key; the Guid created in the constructor is the one
        /// stored.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ID { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public DateTimeOffset DateModified { get; set; }
        public DateTimeOffset DateSyncCreated { get; set; }
        public DateTimeOffset DateSyncModified { get; set; }
        public Guid? SyncSourceCreatedId { get; set; }
        public Guid? SyncSourceModifiedId { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "SensorResult_SerialNo")]
        public string SerialNo { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "SensorResult_Timestamp")]
        public DateTimeOffset Timestamp { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "SensorResult_Hp07Dose")]
        [UnitType(typeof(Dose))]
        public double? Hp07Dose { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "SensorResult_Hp10Dose")]
        [UnitType(typeof(Dose))]
        public double Hp10Dose { get; set; }

        public virtual void Validate()
        {
            // Guid.Empty and the default DateTimeOffset both count as missing.
            if (this.ID == default(Guid))
            {
                throw new ValidationException(LocalizedText.SensorResult_Exception_IdRequired);
            }

            if (this.Timestamp == default(DateTimeOffset))
            {
                throw new ValidationException(LocalizedText.SensorResult_Exception_TimestampRequired);
            }
        }
    }
}
