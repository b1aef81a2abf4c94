/*
 * Pairs a received byte array with the UTC time the wrapper was created.
 */
using System;

namespace QualaNor.Providers
{
	public class BytesEventArgs
	{
		public BytesEventArgs(byte[] bytes)
		{
			this.Timestamp = DateTimeOffset.UtcNow;
			this.Bytes = bytes;
		}

		public DateTimeOffset Timestamp { get; }
		public byte[] Bytes { get; }
	}
}
