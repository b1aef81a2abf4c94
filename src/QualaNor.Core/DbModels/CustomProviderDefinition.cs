/*
 * Describes a scope-managed custom provider: a name, how often it is polled, a JSON payload, the
 * kind of custom provider, the sensor type it is tied to, and an enabled flag. It has no
 * validation, and its only behavior is ToString, which returns the name.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Providers.Custom;
using QualaNor.SensorTypes;
using System;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Definition of a custom provider, including information on how to connect to a custom asset source and to map custom asset properties to measurements and/or events.
    /// </summary>
    /// <seealso cref="ScopeManagedEntity" />
    /// <seealso cref="ICustomProviderDefinition" />
    [JSViewModel]
    [Display(nameof(LocalizedText.CustomProviderDefinition), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.CustomProviderDefinitions), typeof(LocalizedText))]
    public class CustomProviderDefinition : ScopeManagedEntity, ICustomProviderDefinition
    {
        #region Public Properties

        [Display(nameof(LocalizedText.CustomProviderDefinition_Name), typeof(LocalizedText))]
        public string Name { get; set; }


        /// <summary>
        /// Time between polls. A definition that never sets it keeps the default TimeSpan.Zero.
        /// </summary>
        [Display(nameof(LocalizedText.CustomProviderDefinition_PollInterval), typeof(LocalizedText))]
        public TimeSpan PollInterval { get; set; }


        /// <summary>
        /// Raw JSON kept as plain text; nothing in this class parses or checks it.
        /// </summary>
        [Display(nameof(LocalizedText.CustomProviderDefinition_Json), typeof(LocalizedText))]
        public string Json { get; set; }


        [Display(nameof(LocalizedText.CustomProviderDefinition_CustomProviderType), typeof(LocalizedText))]
        public CustomProviderType CustomProviderType { get; set; }


        /// <summary>
        /// A non-nullable Guid, so an unset value is Guid.Empty rather than null. SensorType below
        /// is its navigation and is left out of JSON.
        /// </summary>
        [Display(nameof(LocalizedText.CustomProviderDefinition_SensorType), typeof(LocalizedText))]
        public Guid SensorTypeId { get; set; }
        [JsonIgnore]
        public virtual SensorType SensorType { get; set; }


        /// <summary>
        /// New definitions start enabled unless the flag is cleared.
        /// </summary>
        [Display(nameof(LocalizedText.CustomProviderDefinition_IsEnabled), typeof(LocalizedText))]
        public bool IsEnabled { get; set; } = true;

        #endregion


        #region "ToString" Override
        
        public override string ToString()
        {
            return Name;
        }
        
        #endregion
    }
}
