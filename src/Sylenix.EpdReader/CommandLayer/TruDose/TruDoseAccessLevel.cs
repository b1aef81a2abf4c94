/*
 * Access levels 0 to 3, with Open at 0 and the rest following in declared order.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum TruDoseAccessLevel : byte
    {
        Open = 0,
        Administrator,
        Regulator,
        Manufacturer
    }
}
