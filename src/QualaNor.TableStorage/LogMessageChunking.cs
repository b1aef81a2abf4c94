using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// Splits large log messages into storage-safe chunks.
    /// </summary>
    public static class LogMessageChunking
    {
        /// <summary>
        /// Maximum number of characters allowed for a single storage write.
        /// </summary>
        public const int MaximumMessagePartLength = 30_000;

        /// <summary>
        /// A null, empty or at most 30,000-character message comes back as the same instance in a
        /// one-element list; longer ones become new part messages.
        /// </summary>
        public static IReadOnlyList<LogMessage> SplitForStorage(this LogMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (string.IsNullOrEmpty(message.Message) || message.Message.Length <= MaximumMessagePartLength)
            {
                return new[] { message };
            }

            // Each part keeps room for its "[Part i/n] " tag: no message has more parts than
            // characters, so the tag is never longer than one built from its length.
            var chunks = SplitText(message.Message, MaximumMessagePartLength - $"[Part {message.Message.Length}/{message.Message.Length}] ".Length).ToArray();
            var messages = new LogMessage[chunks.Length];

            for (int i = 0; i < chunks.Length; i++)
            {
                // Distinct timestamps keep parts from sharing a key; part 1 keeps the original
                // time and each later part is one tick earlier. A 65,000-character message gives
                // parts with 29,981, 29,981 and 5,038 characters of it, tagged "[Part 1/3]" and so on.
                messages[i] = new LogMessage
                {
                    // Keep timestamps effectively identical by offsetting by tick.
                    Timestamp = message.Timestamp.AddTicks(-i),
                    LogLevel = message.LogLevel,
                    LogName = message.LogName,
                    ThreadId = message.ThreadId,
                    Message = $"[Part {i + 1}/{chunks.Length}] {chunks[i]}",
                    // Only persist exception details on the first part to avoid duplicating payload.
                    Exception = i == 0 ? message.Exception : null
                };
            }

            return messages;
        }

        private static IEnumerable<string> SplitText(string text, int partLength)
        {
            int offset = 0;
            while (offset < text.Length)
            {
                int length = partLength;
                if (length > (text.Length - offset))
                {
                    length = text.Length - offset;
                }

                int endIndex = offset + length;
                // A high/low surrogate pair is never split: the part is shortened by one character
                // so the pair starts the next part.
                if (endIndex < text.Length && char.IsHighSurrogate(text[endIndex - 1]) && char.IsLowSurrogate(text[endIndex]))
                {
                    length -= 1;
                }

                yield return text.Substring(offset, length);
                offset += length;
            }
        }
    }
}
