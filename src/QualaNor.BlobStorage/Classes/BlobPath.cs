/*
 * Builds a blob path by joining segments with '/' after trimming that delimiter from both ends of
 * each.
 */
using System.Linq;

namespace QualaNor.BlobStorage.Classes
{
	public static class BlobPath
	{
		public static readonly char DELIMITER = '/';

		public static string Combine(params string[] paths)
		{
			// For example, "/a/" and "b/" give "a/b"; inner slashes stay, an empty segment still
			// yields "//", and a null segment throws.
			var strings = paths.Select(m => m.Trim(DELIMITER));
			var path = string.Join(DELIMITER.ToString(), strings);
			return path;
		}
	}
}
