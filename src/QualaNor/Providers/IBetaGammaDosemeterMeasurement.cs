using System.Runtime.CompilerServices;

namespace QualaNor.Providers
{
    /// <summary>
    /// This interface contains common properties for devices that record Beta and Gamma flux.
    /// </summary>
    public interface IBetaGammaDosemeterMeasurement : IGammaDosemeterMeasurement
    {
        /// <summary>
        /// Hp07 adds the beta skin dose to the inherited Hp10 gamma values.
        /// </summary>
        double Hp07Dose { get; set; }
        double Hp07DoseRate { get; set; }
    }
}
