/*
 * An Enviro Pac vehicle is modelled as a sensor that links up to five other sensors, two RadEye
 * slots and three personal dosemeter slots, plus an optional GPS centre point. Each link is a
 * nullable id paired with a navigation property hidden from JSON. Validate runs the base sensor
 * checks first, then requires at least one linked sensor and no sensor used in two slots.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// An Enviro Pac Vehicle that houses a combination of sensors
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.EpVehicleSensor), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.EpVehicleSensors), typeof(LocalizedText))]
    public class EpVehicleSensor : Sensor
    {
        #region Properties

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_OpenRadEye), typeof(LocalizedText))]
        public virtual Sensor OpenRadEye { get; set; }

        public Guid? OpenRadEyeId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_ClosedRadEye), typeof(LocalizedText))]
        public virtual Sensor ClosedRadEye { get; set; }

        public Guid? ClosedRadEyeId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_Person1Dosemeter), typeof(LocalizedText))]
        public virtual Sensor Person1Dosemeter { get; set; }

        public Guid? Person1DosemeterId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_Person2Dosemeter), typeof(LocalizedText))]
        public virtual Sensor Person2Dosemeter { get; set; }

        public Guid? Person2DosemeterId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_Person3Dosemeter), typeof(LocalizedText))]
        public virtual Sensor Person3Dosemeter { get; set; }

        public Guid? Person3DosemeterId { get; set; }

        [JsonIgnore]
        [Display(nameof(LocalizedText.EpVehicleSensor_CenterPoint), typeof(LocalizedText))]
        public virtual GpsReferencePoint CenterPoint { get; set; }

        public Guid? CenterPointId { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The base checks run first, so their errors are reported before the slot rules here.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            // CenterPointId is not in this list, so the centre point never counts towards the
            // required sensor or the duplicate check.
            var sensorIds = new Guid?[] { OpenRadEyeId, ClosedRadEyeId, Person1DosemeterId, Person2DosemeterId, Person3DosemeterId }.Where(m => m.HasValue).Select(m => m.Value);

            // A vehicle with all five slots null has no ids and is rejected.
            if (!sensorIds.Any())
            {
                throw new ValidationException(LocalizedText.EpVehicleSensor_Exception_SensorRequired);
            }

            // For example, if OpenRadEyeId and Person1DosemeterId hold the same Guid, there are
            // two ids but one distinct id, so 1 ≠ 2 and validation fails.
            if (sensorIds.Distinct().Count() != sensorIds.Count())
            {
                throw new ValidationException(LocalizedText.EpVehicleSensor_Exception_DuplicateSensorFound);
            }
        }

        #endregion Methods
    }
}
