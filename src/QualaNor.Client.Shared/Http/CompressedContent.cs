/*
 * Wraps other content, copies its headers, adds a gzip Content-Encoding, and compresses the inner
 * content straight into the outgoing stream when the body is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace QualaNor.Client.Shared.Http
{
	public class CompressedContent : HttpContent
	{
		private readonly HttpContent originalContent;
		private const string encodingType = "gzip";

		public CompressedContent(HttpContent content)
		{
			this.originalContent = content ?? throw new ArgumentNullException(nameof(content));

			foreach (KeyValuePair<string, IEnumerable<string>> header in this.originalContent.Headers)
			{
				Headers.TryAddWithoutValidation(header.Key, header.Value);
			}

			Headers.ContentEncoding.Add(encodingType);
		}

		protected override bool TryComputeLength(out long length)
		{
			length = -1;

			return false;
		}

		protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			// leaveOpen is true so disposing the GZipStream writes the gzip trailer without
			// closing the transport stream.
			GZipStream compressedStream = new GZipStream(stream, CompressionMode.Compress, true);
			// The continuation disposes first so the trailer is flushed even on failure. GetResult
			// then rethrows any copy exception, so the returned task faults.
			return this.originalContent.CopyToAsync(compressedStream).ContinueWith(t =>
			{
				if (compressedStream != null)
				{
					compressedStream.Dispose();
				}

				t.GetAwaiter().GetResult();
			});
		}
	}
}
