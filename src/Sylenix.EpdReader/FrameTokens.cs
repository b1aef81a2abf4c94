/*
 * Byte values that mark frame start and end, escaping, and padding.
 */
namespace Sylenix.EpdReader
{
    public enum FrameTokens : byte
    {
        Escape = 0x7d,
        BeginningOfFrame = 0xc0,
        EndOfFrame = 0xc1,
        Padding = 0xff
    }
}
