/*
 * Result of submitting a record: record ID, success flag, optional error message and any result
 * entries.
 */
using QualaNor.Core.DbModels;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class FieldSurveyResponse
    {
        public Guid? RecordId { get; set; }
        public bool Successful { get; set; }
        public string? ErrorMessage { get; set; }
        /// <summary>
        /// May be null when no results were returned.
        /// </summary>
        public ICollection<RadResponderResult>? Results { get; set; }
    }
}
