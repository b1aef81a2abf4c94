/*
 * Named grouping for asset types, kept as a syncable database entity. ToString returns the name,
 * and Validate rejects a null, empty or whitespace-only name with a localized ValidationException,
 * so ToString can return null for a category that has not been validated.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(AssetTypeCategory))]
    [CollectionDisplay(ResourceType = typeof(LocalizedText), Name = "AssetTypeCategories")]
    public class AssetTypeCategory : DbEntity, ISyncableEntity, IValidatableEntity
    {
        [Display(ResourceType = typeof(LocalizedText), Name = "AssetTypeCategory_Name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public virtual void Validate()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.AssetTypeCategory_Exception_NameRequired);
            }
        }
    }
}
