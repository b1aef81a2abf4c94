using Microsoft.Extensions.Configuration;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Endpoints.Logging;
using QualaNor.Core.Endpoints.Logging.Recording;

namespace QualaNor.Core.Endpoints
{
    /// <summary>
    /// Records the traffic of an endpoint connection to a log file (see EndpointLogFileWriter) while
    /// passing it on: read OutputStream instead of the connection's stream.
    /// </summary>
    public sealed class EndpointStreamInterceptor : IDisposable
    {
        private readonly EndpointLogFileWriter writer;
        /// <summary>
        /// Reads and writes can run on different threads. This lock serializes them against each
        /// other and against Dispose.
        /// </summary>
        private readonly object writerLock = new();

        public EndpointStreamInterceptor(Stream stream, IConfiguration configuration, string connectionAddress, InboundEndpoint endpoint)
        {
            // The same start time is used for the file name, the header and the writer's delay
            // baseline.
            var startTime = DateTime.UtcNow;
            var logStartTime = startTime.ToString(EndpointLogFileWriter.DATE_TIME_FORMAT);
            // A colon is replaced explicitly because not every platform lists it as invalid, e.g.
            // "host:port" becomes "host_port".
            var address = string.Concat(connectionAddress.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c));
            writer = new EndpointLogFileWriter(EndpointLogFilePathBuilder.CreateLogFilePath(address, logStartTime, configuration), startTime);
            writer.FileStart(logStartTime, endpoint);
            // Dispose closes only the log writer. The wrapped stream stays owned by the caller.
            OutputStream = new RecordingStream(stream, this);
        }

        public Stream OutputStream { get; }

        public void Dispose()
        {
            lock (writerLock)
                writer.Dispose();
        }

        private void Record(ReadOrWrite readOrWrite, ReadOnlySpan<byte> bytes)
        {
            // Empty chunks, e.g. a read of 0 at end of stream, leave no line in the log.
            if (bytes.Length == 0)
                return;
            lock (writerLock)
                writer.WriteBytes(readOrWrite, bytes.ToArray());
        }

        private sealed class RecordingStream(Stream inner, EndpointStreamInterceptor interceptor) : Stream
        {
            public override bool CanRead => inner.CanRead;
            /// <summary>
            /// A serial or network stream has no length or position, so these members throw.
            /// </summary>
            public override bool CanSeek => false;
            public override bool CanWrite => inner.CanWrite;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var read = inner.Read(buffer, offset, count);
                // Only the bytes actually read are recorded, which can be fewer than count.
                interceptor.Record(ReadOrWrite.Read, buffer.AsSpan(offset, read));
                return read;
            }

            public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
            {
                var read = await inner.ReadAsync(buffer, cancellationToken).ConfigureAwait(false);
                interceptor.Record(ReadOrWrite.Read, buffer.Span.Slice(0, read));
                return read;
            }

            /// <summary>
            /// The array overloads forward to the Memory ones, so every path records exactly once.
            /// </summary>
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
                => ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

            public override void Write(byte[] buffer, int offset, int count)
            {
                // Recorded before writing, so a write that then fails still appears in the log.
                interceptor.Record(ReadOrWrite.Write, buffer.AsSpan(offset, count));
                inner.Write(buffer, offset, count);
            }

            public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
            {
                interceptor.Record(ReadOrWrite.Write, buffer.Span);
                return inner.WriteAsync(buffer, cancellationToken);
            }

            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
                => WriteAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

            public override void Flush() => inner.Flush();
            public override Task FlushAsync(CancellationToken cancellationToken) => inner.FlushAsync(cancellationToken);
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
