/*
 * Finds a byte subsequence by checking every start position, returning the index of the first
 * match.
 */
namespace System.Linq
{
	public static class ByteArrayExtensions
	{
		public static int IndexOf(this byte[] source, byte[] sequence)
		{
			int sequenceLength = sequence.Length;
			int range = source.Length - sequenceLength;

			// range is the last start at which the whole sequence still fits, so a longer sequence
			// returns -1 and an empty one matches at 0.
			for (int ind = 0; ind <= range; ind++)
			{
				int sequenceIndex = 0;
				for (; sequenceIndex < sequenceLength; sequenceIndex++)
				{
					if (sequence[sequenceIndex] != source[ind + sequenceIndex]) break;
				}
				if (sequenceIndex == sequenceLength) return ind;
			}
			return -1;
		}

		public static bool Contains(this byte[] source, byte[] sequence)
		{
			return !(source.IndexOf(sequence) == -1);
		}
	}
}
