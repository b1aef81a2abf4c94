/*
 * Abstract rule for one kind of move, optionally narrowed to an asset type, and marked either
 * compulsory or advisory. Validate requires only a non-blank name.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    [JSViewModel]
    public abstract class MoveOperationRule : DbEntity, IValidatableEntity
    {
        protected MoveOperationRule()
        {
        }

        [Display("MoveOperationRule_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        [Display("MoveOperationRule_IsCompulsory", typeof(LocalizedText))]
        public bool IsCompulsory { get; set; }

        /// <summary>
        /// Derived and not stored: IsAdvisory is always the inverse of IsCompulsory, so each rule
        /// is exactly one of the two and only IsCompulsory needs setting.
        /// </summary>
        [NotMapped]
        [Display("MoveOperationRule_IsAdvisory", typeof(LocalizedText))]
        public bool IsAdvisory
        {
            get
            {
                return !IsCompulsory;
            }
        }

        [Display("MoveOperationRule_MoveType", typeof(LocalizedText))]
        public MoveType MoveType { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("MoveOperationRule_AssetType", typeof(LocalizedText))]
        public virtual AssetType AssetType { get; set; }

        /// <summary>
        /// Nullable, so a rule can apply with no asset type; Validate does not require one.
        /// </summary>
        public Guid? AssetTypeId { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public virtual void Validate()
        {
            if (String.IsNullOrWhiteSpace(Name))
                throw new ValidationException(LocalizedText.MoveOperationRule_Exception_NameRequired);
        }
    }
}
