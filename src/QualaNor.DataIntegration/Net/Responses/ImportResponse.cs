/*
 * Summarizes an import call: counts of added and updated records, and the list of failures.
 */
using System.Collections.Generic;

namespace QualaNor.DataIntegration.Net.Responses
{
	public class ImportResponse
    {
        public ImportResponse()
        {
            Failures = new List<ImportFailureResponse>();
        }

		public int AddedCount { get; set; }

        public int UpdatedCount { get; set; }

        /// <summary>
        /// Derived from Failures rather than stored. A null list gives 0.
        /// </summary>
        public int FailedCount
        {
            get { return Failures?.Count ?? 0; }
        }

		public ICollection<ImportFailureResponse> Failures { get; set; }
	}
}
