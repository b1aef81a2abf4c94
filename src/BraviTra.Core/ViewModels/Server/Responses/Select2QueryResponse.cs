/*
 * One page of Select2 options, where more tells whether further results exist.
 */
namespace BraviTra.Core.ViewModels.Server.Responses
{
    using System.Collections.Generic;

    public class Select2QueryResponse
    {
        public bool more { get; set; }

        public IEnumerable<Select2Option> results { get; set; }
    }
}
