/*
 * Numbers four measurand kinds 0 to 3 by declaration order.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum MeasurandType : byte
    {
        Hp10,
        Hp07,
        Hp10G,
        Hp10N
    }

}
