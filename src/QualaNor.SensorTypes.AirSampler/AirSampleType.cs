/*
 * Lists the air sample kinds, each labelled by a key in the localized text resources.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes.AirSampler
{
    public enum AirSampleType
    {
        [ Display("AirSampleType_I131", typeof(Resources.LocalizedText)) ]
        I131,
        [ Display("AirSampleType_Particulate", typeof(Resources.LocalizedText)) ]
        Particulate,
        [ Display("AirSampleType_Tritium", typeof(Resources.LocalizedText)) ]
        Tritium,
    }
}
