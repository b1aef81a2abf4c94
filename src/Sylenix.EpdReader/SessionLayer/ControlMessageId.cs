/*
 * Session control message bytes. Values 5, 6 and 8 to 14 are unnamed.
 */
namespace Sylenix.EpdReader.SessionLayer
{
    public enum ControlMessageId : byte
    {
        StartImmediate = 0x00,
        StartDelayed = 0x01,
        Mk2Discovery = 0x02,
        Error = 0x03,
        Data = 0x04,
        Connect = 0x07,
        EndSession = 0x0F
    }
}
