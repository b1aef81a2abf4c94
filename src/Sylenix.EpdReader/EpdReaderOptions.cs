/*
 * Tuning values for the reader's connection, polling, retries and buffers, each with a default.
 * Time values are TimeSpans and buffer sizes are in bytes.
 */
using System;

namespace Sylenix.EpdReader
{
    public class EpdReaderOptions
    {
        /// <summary>
        /// Left null by default; GetMaxBaudRate then supplies 9600.
        /// </summary>
        public uint? MaxBaudRate { get; set; } = default;
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromMilliseconds(400);
        public TimeSpan DiscoveryPollInterval { get; set; } = TimeSpan.FromMilliseconds(400);
        public TimeSpan SessionPollInterval { get; set; } = TimeSpan.FromMilliseconds(500);
        public TimeSpan CommandResponseTimeout { get; set; } = TimeSpan.FromMilliseconds(1_500);
        public uint MaximumRetryAttempts { get; set; } = 4;
        public uint MaximumKeepAliveAttempts { get; set; } = 4;
        public TimeSpan IncreaseCommandTimeoutOnFailure { get; set; } = TimeSpan.FromMilliseconds(100);
        public TimeSpan DelayBetweenRetries { get; set; } = TimeSpan.FromMilliseconds(50);
        public TimeSpan MaximumPostEndSessionDelay { get; set; } = TimeSpan.FromMilliseconds(4_000);
        public int ReadBufferSize { get; set; } = 4096;
        public int WriteBufferSize { get; set; } = 4096;
    }
}
