/*
 * Three 16-bit fields packed with no padding, six bytes in all, for marshalling.
 */
using System.Runtime.InteropServices;

namespace Sylenix.EpdReader.Extensions
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct GraphicSize
    {
        public ushort Id;
        public ushort Height;
        public ushort Width;
    }
}
