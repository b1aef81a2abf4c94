/*
 * Manufacturer name strings held as shared constants.
 */
namespace Sylenix.IO.Ports.ComPort.Internal;

public static class KnownManufacturers
{
    public const string BrimerelFisherScientific = "Brimerel Fisher Scientific";
    public const string FTDI = "FTDI";
}
