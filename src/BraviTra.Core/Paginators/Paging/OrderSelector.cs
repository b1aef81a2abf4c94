/*
 * One sort key: a property name and a direction, ascending unless IsDescending is set.
 */
namespace BraviTra.Core.Paginators.Paging
{
    public class OrderSelector
    {
        public string PropertyName { get; set; }

        public bool IsDescending { get; set; }
    }
}
