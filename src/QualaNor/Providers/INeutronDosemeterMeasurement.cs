using System.Runtime.CompilerServices;

namespace QualaNor.Providers
{
    /// <summary>
    /// This interface contains common properties for neutron dosemeter devices.
    /// </summary>
    public interface INeutronDosemeterMeasurement : IGammaDosemeterMeasurement
    {
        double HpGDose { get; set; }
        double HpGDoseRate { get; set; }
        double HpNDose { get; set; }
        double HpNDoseRate { get; set; }
        /// <summary>
        /// The combined gamma-plus-neutron dose and rate are stored alongside the separate gamma
        /// and neutron values.
        /// </summary>
        double HpGPlusNDose { get; set; }
        double HpGPlusNDoseRate { get; set; }
    }
}
