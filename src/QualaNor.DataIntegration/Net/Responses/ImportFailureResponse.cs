/*
 * Reports one record rejected by an import: an id, its index and the reason.
 */
using System;

namespace QualaNor.DataIntegration.Net.Responses
{
    public class ImportFailureResponse
    {
        public Guid ImportId { get; set; }

		public int Index { get; set; }

		public string Reason { get; set; }
	}
}
