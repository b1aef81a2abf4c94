/*
 * Byte-packed layout for marshalling: six bytes of size metadata, a two-byte length, and then a
 * fixed 336-byte data array.
 */
using System.Runtime.InteropServices;

namespace Sylenix.EpdReader.Extensions
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct GraphicBitmap
    {
        public GraphicSize Meta;
        public ushort DataLength;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 336)]
        public byte[] Data;
    }
}
