/*
 * Gives each Mk2 error condition its own bit of one byte, so all eight bits are named.
 */
namespace Sylenix.EpdReader.CommandLayer.Mk2
{
    public enum ErrorStatus : byte
    {
        FaultLogged = 0x1,
        CommsLost = 0x2,
        CalFactorFault = 0x4,
        DetTestFail = 0x8,
        EepromFault = 0x10,
        DetThreshFault = 0x20,
        NotUsed = 0x40,
        OtherFault = 0x80
    }
}
