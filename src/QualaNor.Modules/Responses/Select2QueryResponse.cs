/*
 * A page of Select2 options plus a flag saying whether more results follow.
 */
namespace QualaNor.Modules.Responses
{
    public class Select2QueryResponse
    {
        public bool more { get; set; }
        public IEnumerable<Select2Option>? results { get; set; }
    }
}
