/*
 * One sort key: a property path and whether it sorts in descending order.
 */
using QualaNor.Observable.Models;
using Sylenix.Linq;

namespace QualaNor.Modules.Paging
{
    public class OrderSelector
    {
        public string PropertyName { get; set; } = null!;

        public bool IsDescending { get; set; }
    }
}
