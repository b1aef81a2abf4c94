/*
 * Adds ASCII text helpers to ChannelStream: queueing a command as bytes, waiting for a given
 * string to arrive, and reading up to a given string. Both waits link the caller's token with a
 * timeout token, so either one ends the read.
 */
using System.Text;
using QualaNor.Providers.IO;

namespace BraviTra.Reader.Extensions;

public static class ChannelStreamExtensions
{
    public static void Enqueue(this ChannelStream stream, string command)
    {
        stream.Enqueue(Encoding.ASCII.GetBytes(command));
    }

    public static async Task<bool> WaitUntilAsync(this ChannelStream stream, string command, CancellationToken token, TimeSpan timeout)
    {
        var isFound = false;

        var buffer = new Queue<byte>(command.Length);
        var test = Encoding.ASCII.GetBytes(command);
        using var timeoutToken = new CancellationTokenSource(timeout);

        using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutToken.Token);

        // The loop stops once the pattern matches or the linked token is cancelled, and then
        // returns whether it matched.
        while (!linkedCancellationToken.IsCancellationRequested && !isFound)
        {
            // The queue is a sliding window of the last command.Length bytes: for "OK", reading
            // 'x','O','K' drops 'x' and leaves 'O','K', which matches.
            if (buffer.Count >= command.Length)
                buffer.Dequeue();

            buffer.Enqueue((byte)await stream.ReadByteAsync(linkedCancellationToken.Token));

            isFound = buffer.SequenceEqual(test);
        }

        return isFound;
    }

    public static async Task<string> ReadUntilAsync(this ChannelStream stream, string command, CancellationToken token, TimeSpan timeout)
    {
        using var timeoutToken = new CancellationTokenSource(timeout);
        using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutToken.Token);

        var data = await stream.ReadUntilAsync(Encoding.ASCII.GetBytes(command), linkedCancellationToken.Token);
        // A null result from the stream becomes an empty string.
        if (data != null) return Encoding.ASCII.GetString(data);

        return string.Empty;
    }
}
