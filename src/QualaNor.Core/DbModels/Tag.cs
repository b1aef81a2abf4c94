/*
 * A tag holding a text value, linked to entities through DbEntityTag records. ToString returns the
 * raw Value. Validate rejects a value that is null, empty or made only of whitespace.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System.Collections.Generic;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.Tag), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Tags), typeof(LocalizedText))]
    public class Tag : DbEntity, IValidatableEntity
    {
        [Display(nameof(LocalizedText.Tag_Value), typeof(LocalizedText))]
        public string Value { get; set; }

        [JsonIgnore]
        public virtual ICollection<DbEntityTag> EntityTags { get; set; }

        /// <summary>
        /// Returns null when Value is unset, because no fallback text is supplied.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(Value))
                throw new ValidationException(LocalizedText.Tag_Exception_ValueRequired);
        }
    }
}
