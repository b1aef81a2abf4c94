/*
 * Collects byte chunks from a channel until the accumulated bytes end with an ASCII target, then
 * splits the ASCII text on that target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public static class ChannelByteExtension
{
    private const int MAX_LENGTH = 4096;

    /// <summary>
    /// Stops when the tail equals the target, when a zero-length chunk arrives, or when the size
    /// cap is hit, which clears the bytes and returns one empty string. Cancellation or timeout
    /// makes ReadAsync throw. Example: chunks "OK" and "\r\n" with target "\r\n" give ["OK", ""].
    /// </summary>
    public static async Task<string[]> ReadUntilAsync(
        this Channel<byte[]> channel,
        string target,
        CancellationToken token,
        TimeSpan timeout,
        int maxLength = MAX_LENGTH)
    {
        var endSequence = Encoding.ASCII.GetBytes(target);
        using var timeoutToken = new CancellationTokenSource(timeout);
        using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutToken.Token);
        var bytes = new List<byte>();
        byte[] buffer = [];
        while (!bytes.Skip(bytes.Count - endSequence.Length).SequenceEqual(endSequence) && (buffer = await channel.Reader.ReadAsync(linkedCancellationToken.Token).ConfigureAwait(false)).Length > 0)
        {
            if (bytes.Count >= maxLength + endSequence.Length)
            {
                bytes.Clear();
                break;
            }

            bytes.AddRange(buffer);
        }

        return Encoding.ASCII.GetString(bytes.ToArray()).Split(target);
    }
}
