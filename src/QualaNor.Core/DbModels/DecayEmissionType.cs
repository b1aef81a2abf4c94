/*
 * Lists decay emission kinds as bit flags, each tagged with a LocalizedText display key.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Values are distinct powers of two, so Alpha | Gamma combine to 5.
/// </summary>
[System.Flags]
public enum DecayEmissionType
{
    [Display("DecayEmissionType_Alpha", typeof(LocalizedText))]
    Alpha = 1,

    [Display("DecayEmissionType_Beta", typeof(LocalizedText))]
    Beta = 2,

    [Display("DecayEmissionType_Gamma", typeof(LocalizedText))]
    Gamma = 4,

    [Display("DecayEmissionType_Neutron", typeof(LocalizedText))]
    Neutron = 8
}
