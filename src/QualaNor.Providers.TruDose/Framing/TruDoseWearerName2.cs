/*
 * Second wearer name frame, same shape as the first, selected by frame code 7.
 */
namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseWearerName2 : TruDoseWearerName1
    {
    }
}
