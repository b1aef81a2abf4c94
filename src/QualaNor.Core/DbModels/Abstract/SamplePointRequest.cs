using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Resources;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// A request to take a sample from a sensor. Once it reaches Complete it must reference the
    /// resulting sample point.
    /// </summary>
    [JSViewModel]
    [Display("SamplePointRequest", typeof(LocalizedText))]
    [CollectionDisplay("SamplePointRequests", typeof(LocalizedText))]
    public abstract class SamplePointRequest : ScopeManagedEntity, IValidatableEntity
    {
        protected SamplePointRequest()
        {
        }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("SamplePointRequest_Sensor", typeof(LocalizedText))]
        public virtual Sensor Sensor { get; set; }

        public Guid SensorId { get; set; }

        [Display("SamplePointRequest_State", typeof(LocalizedText))]
        public SamplePointRequestState State { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("SamplePointRequest_SamplePoint", typeof(LocalizedText))]
        public virtual SamplePoint SamplePoint { get; set; }

        /// <summary>
        /// Null until a sample point exists. Validate requires it only in the Complete state.
        /// </summary>
        public Guid? SamplePointId { get; set; }

        /// <summary>
        /// The sensor check comes before the state check, so a request missing both reports the
        /// missing sensor first.
        /// </summary>
        public virtual void Validate()
        {
            if (SensorId == Guid.Empty)
                throw new ValidationException(LocalizedText.SamplePointRequest_Exception_SensorRequired);

            // Other states allow a missing SamplePointId.
            if (State == SamplePointRequestState.Complete)
            {
                if (!SamplePointId.HasValue)
                    throw new ValidationException(LocalizedText.SamplePointRequest_Exception_SamplePointRequiredWhenComplete);
            }

            if (SensorId == Guid.Empty)
                throw new ValidationException(LocalizedText.SamplePointRequest_Exception_SensorRequired);
        }
    }
}
