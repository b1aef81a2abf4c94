/*
 * Pages user rows from Users/GetFilteredUsers with a fresh default user filter on each request,
 * sorted ascending by FullName.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Paginators.Abstractions;
using BraviTra.Core.Paginators.Paging;

namespace BraviTra.Core.Paginators
{
    public class UserPaginator : Paginator<UserIndexRowViewModel>
    {
        private static ILogger log => LogHelper.GetLogger<UserPaginator>();

        public UserPaginator(QualaNorClient client)
            : base(client, "Users/GetFilteredUsers")
        {
        }

        /// <summary>
        /// Called by Paginator.GoToIndex after Skip and Take are set; it replaces any filter and
        /// ordering on the request with these defaults.
        /// </summary>
        protected override void ConfigurePagingRequest(PagingRequest pagingRequest)
        {
            var filter = new UserIndexFilter();
            
            pagingRequest.Filter = filter;
            pagingRequest.OrderBy = new OrderSelectorCollection
            {
                new OrderSelector
                {
                    PropertyName = nameof(ViewModels.Server.User.FullName)
                },
            };
        }
    }
}
