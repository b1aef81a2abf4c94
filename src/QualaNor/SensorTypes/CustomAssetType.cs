/*
 * Concrete asset type that adds a grouped-issue flag to AssetType and inherits its naming,
 * category and validation rules.
 */
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    [JSViewModel]
    [Display(ResourceType = typeof(LocalizedText), Name = nameof(CustomAssetType))]
    [CollectionDisplay(ResourceType = typeof(LocalizedText), Name = "CustomAssetTypes")]
    public class CustomAssetType : AssetType
    {
        [Display(ResourceType = typeof(LocalizedText), Name = "CustomAssetType_SupportsGroupedIssue")]
        public bool SupportsGroupedIssue { get; set; }
    }
}
