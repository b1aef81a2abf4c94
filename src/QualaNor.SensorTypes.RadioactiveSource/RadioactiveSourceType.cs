/*
 * Adds a flag recording whether a source is sealed to the base asset type.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.RadioactiveSource.Resources;

namespace QualaNor.SensorTypes.RadioactiveSource
{
    [JSViewModel]
    public class RadioactiveSourceType : AssetType
    {

        /// <summary>
        /// The label text comes from the LocalizedText resource entry.
        /// </summary>
        [Display(nameof(LocalizedText.RadioactiveSourceType_IsSealed), typeof(LocalizedText))]
        public bool IsSealed { get; set; }
    }
}
