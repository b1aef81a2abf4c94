using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.IO.Abstract
{
	/// <summary>
	/// Passes every call on to an inner stream; subclasses override what they watch or change.
	/// Disposing the wrapper disposes the inner stream.
	/// </summary>
	public abstract class StreamWrapper : StrictStream
	{
		/// <summary>
		/// Rejects a null stream, so InnerStream is never null afterwards.
		/// </summary>
		protected StreamWrapper(Stream stream)
		{
			InnerStream = stream ?? throw new System.ArgumentNullException(nameof(stream));
		}

		protected Stream InnerStream { get; }

		public override bool CanRead => InnerStream.CanRead;
		public override bool CanSeek => InnerStream.CanSeek;
		public override bool CanWrite => InnerStream.CanWrite;
		public override long Length => InnerStream.Length;
		/// <summary>
		/// The inner stream decides whether getting or setting the position is supported. This
		/// wrapper adds no check.
		/// </summary>
		public override long Position { get => InnerStream.Position; set => InnerStream.Position = value; }

		public override void Flush() => InnerStream.Flush();
		public override Task FlushAsync(CancellationToken cancellationToken) => InnerStream.FlushAsync(cancellationToken);
		public override long Seek(long offset, SeekOrigin origin) => InnerStream.Seek(offset, origin);
		public override void SetLength(long value) => InnerStream.SetLength(value);

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Arguments are validated here first, so bad ones fail the same way whatever the inner
			// stream does.
			StrictlyValidateBufferArguments(buffer, offset, count);
			return InnerStream.Read(buffer, offset, count);
		}

		public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);
			return InnerStream.ReadAsync(buffer, offset, count, cancellationToken);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);
			InnerStream.Write(buffer, offset, count);
		}

		public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);
			return InnerStream.WriteAsync(buffer, offset, count, cancellationToken);
		}

		protected override void Dispose(bool disposing)
		{
			// The inner stream is touched only on the disposing path. During finalization it may
			// already have been finalized itself.
			if (disposing)
				InnerStream.Dispose();
			base.Dispose(disposing);
		}
	}
}
