/*
 * An ordered list of sort keys; items keep the order they were added in.
 */
using System.Collections.ObjectModel;

namespace BraviTra.Core.Paginators.Paging
{
    public class OrderSelectorCollection : Collection<OrderSelector>
    {
    }
}
