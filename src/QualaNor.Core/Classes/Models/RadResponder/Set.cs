/*
 * Request wrapping a list of set items, along with the inherited record ID and equipment serial
 * number.
 */
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using System.Collections.Generic;

namespace QualaNor.Core.Classes.Models.RadResponder
{
    public class Set : RadResponderDataSetRequest
    {
        public List<SetItem>? Sets { get; set; }
    }
}
