/*
 * Same 20-byte layout as the first measurement frame, selected by frame code 2.
 */
namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseMeasurements2 : TruDoseMeasurements1
    {
    }
}
