/*
 * Pages activity rows from Activities/GetFilteredActivities, sending an empty activity filter and
 * sorting by Name and then by ActivityCode.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Paginators.Abstractions;
using BraviTra.Core.Paginators.Paging;

namespace BraviTra.Core.Paginators
{
    public class ActivityPaginator : Paginator<ActivityIndexRowViewModel>
    {
        private static ILogger log => LogHelper.GetLogger<ActivityPaginator>();

        public ActivityPaginator(QualaNorClient client)
            : base(client, "Activities/GetFilteredActivities")
        {
        }

        /// <summary>
        /// Each page request gets a fresh default filter. Both selectors leave IsDescending false,
        /// so both sort keys are ascending, and only their names, taken by nameof, are sent.
        /// </summary>
        protected override void ConfigurePagingRequest(PagingRequest pagingRequest)
        {
            var filter = new ActivityIndexFilter();

            pagingRequest.Filter = filter;
            pagingRequest.OrderBy = new OrderSelectorCollection
            {
                new OrderSelector
                {
                    PropertyName = nameof(ViewModels.Server.Activity.Name)
                },
                new OrderSelector
                {
                    PropertyName = nameof(ViewModels.Server.Activity.ActivityCode)
                },
            };
        }
    }
}
