/*
 * Classifies response lines as command, acknowledgement, reply or end, one of four scan kinds, or
 * event.
 */
namespace Sylenix.IO.Bluetooth.BleuIo.Internal
{
    public enum ResponseType
    {
        Command = 0,
        Acknowledgement = 1,
        Reply = 2,
        End = 3,
        Scan = 4,
        ScanFind = 5,
        ScanTarget = 6,
        ScanEnd = 7,
        Event = 8
    }
}
