/*
 * Dose time in whole seconds, displayed with the unit "s".
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes
{
    public interface IDoseTimeResult
    {
        [Display("DoseTimeSeconds", typeof(LocalizedText))]
        [Units("s")]
        int DoseTimeSeconds { get; set; }
    }
}
