/*
 * Dose fields for gamma dosemeter measurements: accumulated Hp10 dose and Hp10 dose rate, on top
 * of IMeasurement.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using System.Runtime.CompilerServices;

namespace QualaNor.Providers
{
    public interface IGammaDosemeterMeasurement : IMeasurement
    {
        double Hp10Dose { get; set; }
        double Hp10DoseRate { get; set; }
    }
}
