/*
 * Takes every item the reader can give without waiting and returns them in read order, or an empty
 * list when none are available.
 */
using System.Collections.Generic;



namespace System.Threading.Channels {
    public static class ChannelReaderExtensions {
        public static IReadOnlyCollection<TRead> ReadAll<TRead>(this ChannelReader<TRead> channelReader) {
            var drain = new List<TRead>();
            while (channelReader.TryRead(out var item)) {
                drain.Add(item);
            }

            return drain;
        }
    }
}
