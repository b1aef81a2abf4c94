/*
 * Byte stuffing for frame bodies. EscapeBytes replaces each reserved token byte with Escape
 * followed by that byte XORed with 0x20. UnEscapeBytes drops each Escape byte and XORs the byte
 * after it back, so the two undo each other.
 */
using System.Linq;

namespace Sylenix.EpdReader.Framing
{
    public static class FrameEscaper
    {
        /// <summary>
        /// Cast&lt;byte&gt; on the boxed enum values works only while FrameTokens has byte as its
        /// underlying type.
        /// </summary>
        private static readonly byte[] ESCAPE_FRAME_TOKENS = new FrameTokens[]
        {
            FrameTokens.BeginningOfFrame, FrameTokens.EndOfFrame, FrameTokens.Escape
        }.Cast<byte>().ToArray();

        private const int FRAME_ESCAPE_XOR_MASK = 0x20;

        public static byte[] EscapeBytes(byte[] payload)
        {
            return payload.Select(b =>
            {
                if (ESCAPE_FRAME_TOKENS.Contains(b))
                {
                    return new[] { (byte)FrameTokens.Escape, (byte)(b ^ FRAME_ESCAPE_XOR_MASK) };
                }
                return new[] { b };
            }).SelectMany(m => m).ToArray();
        }

        public static byte[] UnEscapeBytes(byte[] bytes)
        {
            return bytes.Select((value, index) => new { value, index })
                .Where(m => m.value != (byte)FrameTokens.Escape).Select(m =>
                    m.index > 0 && bytes[m.index - 1] == (byte)FrameTokens.Escape
                        ? (byte)(m.value ^ FRAME_ESCAPE_XOR_MASK)
                        : m.value).ToArray();
        }
    }
}
