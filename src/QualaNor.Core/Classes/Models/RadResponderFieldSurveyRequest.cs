using System.Collections.Generic;
using QualaNor.Core.Classes.Models.RadResponder;
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;

namespace QualaNor.Core.Classes.Models
{
    /// <summary>
    /// Request that submits field surveys of one instrument.
    /// </summary>
    public class RadResponderFieldSurveyRequest : RadResponderDataSetRequest
    {
        public List<FieldSurvey> FieldSurveys { get; set; }
    }
}
