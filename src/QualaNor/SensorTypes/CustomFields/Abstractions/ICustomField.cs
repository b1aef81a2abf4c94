using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Resources;
using QualaNor.Observable.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.SensorTypes.CustomFields.Abstractions
{
    public class XlsCellValue
    {
        public string StringValue { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// This type indicates custom fields that will be available for each asset.
    /// </summary>
    public abstract class CustomFieldDefinition : DbEntity, IValidatableEntity
    {
        /// <summary>
        /// This may only be set to <c>true</c> for types that inherit from <see cref="CustomFieldDefinition{TValue}" /> with a struct type.
        /// </summary>
        public abstract bool IsNullSupported { get; }

        /// <summary>
        /// Builds a typed value for this definition from an imported spreadsheet cell.
        /// </summary>
        public abstract CustomFieldValue NewFieldValue(XlsCellValue cellValue);

        [Display("CustomFieldDefinition_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        [Display("CustomFieldDefinition_Description", typeof(LocalizedText))]
        public string Description { get; set; }

        [Display("CustomFieldDefinition_IsRequired", typeof(LocalizedText))]
        public bool IsRequired { get; set; }

        #region Foreign Key

        public Guid? AssetTypeId { get; set; }

        [JsonIgnore]
        [Display("CustomFieldDefinition_AssetType", typeof(LocalizedText))]
        public virtual AssetType AssetType { get; set; }
        #endregion

        public virtual void Validate()
        {
            // Only definitions that support null may be optional, so a required flag is mandatory
            // for the others.
            if (!IsRequired && !IsNullSupported)
            {
                throw new ValidationException("A " + GetType().Name + " cannot be optional.");
            }

            if (String.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.CustomFieldDefinition_Exception_NameRequired);
            }
        }

        /// <summary>
        /// Only the user-editable fields are copied; the asset type link and the entity identity
        /// stay unchanged.
        /// </summary>
        public virtual void Update(CustomFieldDefinition update)
        {
            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            Description = update.Description;
            Name = update.Name;
            IsRequired = update.IsRequired;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// This class holds a run-time value of the CustomFieldDefinition and can be stored in the AzureTables.
    /// We can't create these with no CustomFieldDefinition (DLL Add-on not installed), since we need the definition to know how to serialize the data.
    /// </summary>
    public abstract class CustomFieldValue : DbEntity, IValidatableEntity
    {
        [JsonIgnore]
        [NotMapped]
        public abstract object ObjectValue { get; }

        [JsonIgnore]
        public virtual CustomFieldDefinition CustomFieldDefinition { get; set; }

        public Guid CustomFieldDefinitionId { get; set; }

        public Guid? AssetId { get; set; }

        public Guid? RoutineTestFieldDefinitionId { get; set; }

        protected abstract bool IsValueEqualTo_Internal(CustomFieldValue compareTo);

        public bool IsValueEqualTo(CustomFieldValue compareTo)
        {
            bool isValueEqual = false;

            // Values of different runtime types, or a null argument, are always unequal, so
            // IsValueEqualTo_Internal can safely cast its argument to its own type.
            if (GetType().Equals(compareTo?.GetType()))
            {
                isValueEqual = IsValueEqualTo_Internal(compareTo);
            }

            return isValueEqual;
        }

        public virtual void Validate()
        {
            // A value with no definition cannot be serialised, so an empty definition id is
            // rejected.
            if (CustomFieldDefinitionId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.CustomFieldValue_Exception_CustomFieldDefinitionRequired);
            }
        }
    }
}
