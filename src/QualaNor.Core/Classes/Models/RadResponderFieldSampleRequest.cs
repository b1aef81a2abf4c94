using System.Collections.Generic;
using QualaNor.Core.Classes.Models.RadResponder;
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;

namespace QualaNor.Core.Classes.Models
{
    /// <summary>
    /// Request that submits field samples of one instrument.
    /// </summary>
    public class RadResponderFieldSampleRequest : RadResponderDataSetRequest
    {
        public List<FieldSample> FieldSamples { get; set; }
    }
}
