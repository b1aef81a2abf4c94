/*
 * Response for one submitted set: record ID, success flag, error message, and result entries split
 * into field survey and field sample results.
 */
using QualaNor.Core.DbModels;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class SetResponse
    {
        public Guid? RecordId { get; set; }
        public bool Successful { get; set; }
        public string? ErrorMessage { get; set; }
        public ICollection<RadResponderResult>? FieldSurveyResults { get; set; }
        public ICollection<RadResponderResult>? FieldSampleResults { get; set; }
    }

    /// <summary>
    /// Named subclass of List&lt;SetResponse&gt; that adds no members.
    /// </summary>
    public class SetResponseArray : List<SetResponse>
    {

    }
}
