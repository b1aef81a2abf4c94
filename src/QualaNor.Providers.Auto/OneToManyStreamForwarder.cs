using QualaNor.Providers.IO;

using System;
using System.IO;
using System.Linq;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace QualaNor.Providers.Auto
{
	/// <summary>
	/// Copies every byte read from one stream into several child streams, so that several readers can each read the whole of it.
	/// A child that is closed gets no more bytes; a child that is full holds the copying up until it is read.
	/// </summary>
	public class OneToManyStreamForwarder : IDisposable
	{
		private readonly Stream source;
		private readonly int bufferSize;

		public OneToManyStreamForwarder(Stream source, int childCount, int bufferSize)
		{
			this.source = source ?? throw new ArgumentNullException(nameof(source));
			this.bufferSize = bufferSize;
			ChildStreams = Enumerable.Range(0, childCount).Select(_ => new ChannelStream(maxCapacity: bufferSize)).ToArray();
		}

		public ChannelStream[] ChildStreams { get; }

		/// <summary>
		/// Copies until the source ends or every child is closed.
		/// </summary>
		public async Task ForwardBytesAsync()
		{
			var buffer = new byte[bufferSize];
			int count;
			while (ChildStreams.Any(m => m.IsOpen) && (count = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
			{
				foreach (var child in ChildStreams.Where(m => m.IsOpen))
				{
					try
					{
						await child.WriteAsync(buffer, 0, count).ConfigureAwait(false);
					}
					catch (ChannelClosedException)
					{
						// The child was closed while the bytes were being copied to it.
					}
				}
			}
		}

		public void Dispose()
		{
			foreach (var child in ChildStreams)
				child.Dispose();
		}
	}
}
