using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Base class for assets backed by a specified <see cref="CustomAssetType"/>
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.CustomAsset), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.CustomAssets), typeof(LocalizedText))]
    public class CustomAsset : Asset
    {
        /// <summary>
        /// Gets the type of custom asset.
        /// </summary>
        [JsonIgnore]
        [Display(nameof(LocalizedText.CustomAsset_CustomAssetType), typeof(LocalizedText))]
        public CustomAssetType CustomAssetType => (CustomAssetType)AssetType;
    }
}
