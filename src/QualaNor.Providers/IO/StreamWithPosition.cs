using QualaNor.Providers.IO.Abstract;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.IO
{
	/// <summary>
	/// Gives any stream, seekable or not, a position: the number of bytes read through this wrapper.
	/// </summary>
	public class StreamWithPosition : StreamWrapper
	{
		private long position;

		public StreamWithPosition(Stream stream) : base(stream)
		{
		}

		public override bool CanSeek => false;

		public override long Position
		{
			get => Interlocked.Read(ref position);
			set => throw new System.NotSupportedException("The position only counts the bytes read.");
		}

		public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = base.Read(buffer, offset, count);
			// Only bytes actually returned are counted, so a short read or the zero at end of
			// stream adds nothing. Interlocked keeps the count whole when Position is read on
			// another thread.
			Interlocked.Add(ref position, read);
			return read;
		}

		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			int read = await base.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
			Interlocked.Add(ref position, read);
			return read;
		}
	}
}
