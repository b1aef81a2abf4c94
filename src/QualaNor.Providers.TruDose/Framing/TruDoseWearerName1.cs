/*
 * Carries wearer name text; the class also defines a length constant of 20.
 */
namespace QualaNor.Providers.TruDose.Framing
{
    public class TruDoseWearerName1 : TruDoseFrame
    {
        public const int WEARERNAME1_LENGTH = 20;

        public string WearerName { get; set; }
    }
}
