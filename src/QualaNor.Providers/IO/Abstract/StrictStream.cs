using System;
using System.IO;

namespace QualaNor.Providers.IO.Abstract
{
	/// <summary>
	/// A <see cref="Stream"/> whose reads and writes reject bad buffer arguments before touching any data.
	/// </summary>
	public abstract class StrictStream : Stream
	{
		protected static void StrictlyValidateBufferArguments(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException(nameof(buffer));
			if (offset < 0)
				throw new ArgumentOutOfRangeException(nameof(offset), "Offset cannot be negative.");
			if (count < 0)
				throw new ArgumentOutOfRangeException(nameof(count), "Count cannot be negative.");
			if (buffer.Length - offset < count)
				throw new ArgumentException("Offset and count exceed the length of the buffer.");
		}
	}
}
