/*
 * Joins an asset type category to a qualification type through two Guid keys. Both navigation
 * properties are hidden from JSON, so only the ids are serialized.
 */
using System;

using Sylenix.CS.Attributes;

using Newtonsoft.Json;

using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    public class AssetTypeCategoryQualificationTypeRelationship : DbEntity
    {
        public Guid AssetTypeCategoryId { get; set; }
        [JsonIgnore]
        public virtual AssetTypeCategory AssetTypeCategory { get; set; }

        public Guid QualificationTypeId { get; set; }
        [JsonIgnore]
        public virtual QualificationType QualificationType { get; set; }

        public override string ToString()
        {
            // Shows the qualification type first and then the category, but only when both
            // navigations are loaded. Otherwise it falls back to the base text.
            if (QualificationType != null && AssetTypeCategory != null)
            {
                return $"{QualificationType} {AssetTypeCategory}";
            }

            return base.ToString();
        }
    }
}
