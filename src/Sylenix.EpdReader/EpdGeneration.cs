/*
 * Int-backed generation codes, where Mk2 is 3 and TruDose is 4.
 */
namespace Sylenix.EpdReader
{
    public enum EpdGeneration
    {
        Mk2 = 0x03,
        TruDose = 0x04
    }
}
