/*
 * Unit text and an optional precision for displaying a measurement's dose rate.
 */
namespace QualaNor.Providers
{
    public interface IMeasurementWithDoseRateDisplayData
    {
        string DoseRateUnit { get; set; }
        byte? DoseRatePrecision { get; set; }
    }
}
