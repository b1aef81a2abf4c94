/*
 * Describes one stored blob by name, path, byte length and optional modification time; its text
 * form is the path.
 */
using System;

namespace QualaNor.BlobStorage.Classes
{
	public class BlobInfo
	{
		public string Name { get; set; }
		public string Path { get; set; }
		public long Length { get; set; }
		public DateTimeOffset? DateModified { get; set; }

		public override string ToString()
		{
			// When Path is null, falls back to the type name.
			return Path ?? base.ToString();
		}
	}
}
