using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using QualaNor.SensorTypes.Resources;
using System;
using System.Collections.Generic;

namespace QualaNor.SensorTypes
{
    /// <summary>
    /// Base for asset types. FieldDefinitions starts as an empty list, so callers can add to it
    /// without a null check.
    /// </summary>
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(AssetType))]
    [CollectionDisplay(ResourceType = typeof(LocalizedText), Name = "AssetTypes")]
    public abstract class AssetType : DbEntity, ISyncableEntity, IValidatableEntity
    {
        protected AssetType()
        {
            FieldDefinitions = new List<CustomFieldDefinition>();
        }

        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_Name")]
        public string Name { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_DisplayName")]
        public string DisplayName { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_AssetIdPrefix")]
        public string AssetIdPrefix { get; set; }

        /// <summary>
        /// Kept out of JSON, where CategoryId carries the link instead.
        /// </summary>
        [JsonIgnore]
        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_Category")]
        public virtual AssetTypeCategory Category { get; set; }

        public Guid? CategoryId { get; set; }

        /// <summary>
        /// A probe in QualaNor is a specific type of asset added to a host asset. When the probes are in a readable state, a host asset will automatically
        /// take a reading on all the probes at a specific interval
        /// </summary>
        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_IsProbe")]
        public bool IsProbe { get; set; }

        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_ProbeRequirement")]
        public ProbeRequirement ProbeRequirement { get; set; }

        /// <summary>
        /// If true, a measurement from a host asset using the sensor will require the sensor to have been calibrated to have a valid measurement
        /// </summary>
        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_IsCalibrationDependant")]
        public bool IsCalibrationDependant { get; set; }

        /// <summary>
        /// Kept out of JSON, so the field definitions have to be loaded apart from this type.
        /// </summary>
        [JsonIgnore]
        [Display(ResourceType = typeof(LocalizedText), Name = "AssetType_FieldDefinitions")]
        public virtual ICollection<CustomFieldDefinition> FieldDefinitions { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: name, then display name, then the
        /// probe rule.
        /// </summary>
        public virtual void Validate()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.AssetType_Exception_NameRequired);
            }

            if (string.IsNullOrWhiteSpace(DisplayName))
            {
                throw new ValidationException(LocalizedText.AssetType_Exception_DisplayNameRequired);
            }

            // Calibration dependence is only allowed on probes. A non-probe marked calibration
            // dependent fails.
            if (IsProbe == false && IsCalibrationDependant == true)
            {
                throw new ValidationException(LocalizedText.AssetType_Exception_IsCalibrationDependant_NotProbe);
            }
        }
    }
}
