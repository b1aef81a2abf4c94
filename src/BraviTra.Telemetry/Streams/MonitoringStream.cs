/*
 * Wraps a stream and raises BytesReceived and BytesSent with copies of the bytes each read or
 * write moved, after the underlying call has finished. Synchronous and asynchronous reads share
 * OnBytesRead and writes share OnBytesWritten, so subscribers see the same data whichever API the
 * caller uses. Reads report only the count actually returned, which can be smaller than requested,
 * while writes report the full requested count. A handler that throws makes the read or write
 * throw, even though the bytes have already moved.
 */
using QualaNor.Providers;
using QualaNor.Providers.IO.Abstract;
using System.Linq;
using System.Threading.Tasks;

namespace BraviTra.Telemetry.Streams
{
    public class MonitoringStream : StreamWrapper
    {
        /// <summary>
        /// Occurs when a given number of bytes are read.
        /// </summary>
        public event System.EventHandler<BytesEventArgs> BytesReceived;
        /// <summary>
        /// Occurs when a given number of bytes are written.
        /// </summary>
        public event System.EventHandler<BytesEventArgs> BytesSent;

        public MonitoringStream(System.IO.Stream stream) : base(stream)
        {

        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
        {
            int readCount = await base.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            OnBytesRead(buffer, offset, readCount);
            return readCount;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int readCount = base.Read(buffer, offset, count);
            OnBytesRead(buffer, offset, readCount);
            return readCount;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            OnBytesWritten(buffer, offset, count);
        }

        public override async Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
        {
            await base.WriteAsync(buffer, offset, count, cancellationToken);
            OnBytesWritten(buffer, offset, count);
        }

        private void OnBytesRead(byte[] buffer, int offset, int readCount)
        {
            // Copying the delegate into a local means a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            var BytesReceived = this.BytesReceived;
            if (BytesReceived != null && readCount > 0)
            {
                // Copies the slice so handlers keep the data after the caller reuses its buffer;
                // offset 4 with readCount 3 yields the bytes at positions 4, 5 and 6.
                var bytes = buffer.Skip(offset).Take(readCount).ToArray();
                if (bytes.Length > 0)
                {
                    var e = new BytesEventArgs(bytes);
                    BytesReceived(this, e);
                }
            }
        }

        private void OnBytesWritten(byte[] buffer, int offset, int count)
        {
            var BytesSent = this.BytesSent;
            if (BytesSent != null && count > 0)
            {
                var bytes = buffer.Skip(offset).Take(count).ToArray();
                if (bytes.Length > 0)
                {
                    var e = new BytesEventArgs(bytes);
                    BytesSent(this, e);
                }
            }
        }
    }
}
