/*
 * Stores a key and a replacement value that override a client string resource. DefaultValue is not
 * stored: it is looked up from CustomResourceManager by Key each time it is read. IsDefault is
 * also unmapped, and IsCustomized is simply its negation. Validate rejects a value whose format
 * string is invalid, or whose placeholders go beyond what the default text allows.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Classes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{    
    /// <summary>
    /// Overrides a client string resource - typically used to add client branding or terminology.
    /// </summary>
    /// <seealso cref="QualaNor.Observable.Models.DbEntity" />
    /// <seealso cref="QualaNor.Client.Shared.Interfaces.ICustomResource" />
    [JSViewModel]
    [Display(nameof(LocalizedText.CustomResource), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.CustomResources), typeof(LocalizedText))]
    public class CustomResource : DbEntity, ICustomResource, IValidatableEntity
    {
        #region Public Properties
    
        [Display( nameof(LocalizedText.CustomResource_Key), typeof(LocalizedText))]
        public string Key { get; set; }


        [Display(nameof(LocalizedText.CustomResource_Value), typeof(LocalizedText))]
        public string Value { get; set; }

        #endregion
    
        
        #region Calculated Properties
        
        [NotMapped]
        [Display(nameof(LocalizedText.CustomResource_DefaultValue), typeof(LocalizedText))]
        public virtual string DefaultValue => CustomResourceManager.TryGetDefaultValue(Key, out var v) ? v : null;
    
    
        /// <summary>
        /// Not persisted, so whoever loads the resource must set it. Left unset, it is false, which
        /// makes IsCustomized true.
        /// </summary>
        [NotMapped]
        [Display(nameof(LocalizedText.CustomResource_IsDefault), typeof(LocalizedText))]
        public bool IsDefault { get; set; }
    
    
        [Display(nameof(LocalizedText.CustomResource_IsCustomized), typeof(LocalizedText))]
        public bool IsCustomized => !IsDefault;
        
        #endregion

        #region Validation

        public void Validate()
        {
            if (!StringFormatHelper.IsValid(Value))
            {
                throw new ValidationException(LocalizedText.CustomResource_Exception_InvalidFormat);
            }

            var defaultFormatCount = StringFormatHelper.GetMaxPlaceholderIndex(DefaultValue);
            // Only values for which the helper returns an index are checked. Example: if the
            // default yields 1 and the value yields 2, then 2 > 1 and it throws; a value yielding
            // 1 passes. If the default yields null, any returned index throws.
            if (StringFormatHelper.GetMaxPlaceholderIndex(Value) is { } customFormatCount)
            {
                if (defaultFormatCount == null || customFormatCount > defaultFormatCount.Value)
                {
                    throw new ValidationException(LocalizedText.CustomResource_Exception_ExcessiveParameterCount);
                }
            }
        }

        #endregion
    }
}
