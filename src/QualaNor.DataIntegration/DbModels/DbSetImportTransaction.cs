/*
 * Stores the summary of one import run against a table: its time, the counts of added, updated and
 * failed records, and an error message.
 */
using QualaNor.DataIntegration.DbModels.Abstractions;
using System;

namespace QualaNor.DataIntegration.DbModels
{
	public class DbSetImportTransaction : DbEntity
	{
		public DbSetImportTransaction()
		{
			// Stamped in UTC at construction, and kept unless the caller overwrites it.
			Timestamp = DateTimeOffset.UtcNow;
		}

		public DateTimeOffset Timestamp { get; set; }

		public string TableName { get; set; }

		public int AddedCount { get; set; }

		public int UpdatedCount { get; set; }

		public int FailedCount { get; set; }

		public string ErrorMessage { get; set; }
	}
}
