/*
 * Stores one entity that failed to import: its table and id, the error text, when the failure was
 * logged, a retry count and a byte-array hash.
 */
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using System;

namespace QualaNor.DataIntegration.DbModels
{
	public class ImportFailure : DbEntity
    {
        public ImportFailure()
        {
            // Set in UTC when the object is created.
            DateCreated = DateTimeOffset.UtcNow;
        }

        public string TableName { get; set; }

        public Guid EntityId { get; set; }

        public string ErrorMessage { get; set; }

        public DateTimeOffset DateCreated { get; set; }

        public int RetryCount { get; set; }

        public byte[] EntityHash { get; set; }
    }
}
