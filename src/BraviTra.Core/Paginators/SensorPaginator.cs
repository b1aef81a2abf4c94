/*
 * Pages sensor rows from Sensors/GetFilteredSensors with a fresh default sensor filter on each
 * request, sorted ascending by FullName.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Net;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Paginators.Abstractions;
using BraviTra.Core.Paginators.Paging;

namespace BraviTra.Core.Paginators
{
    public class SensorPaginator : Paginator<SensorIndexRowViewModel>
    {
        private static ILogger log => LogHelper.GetLogger<SensorPaginator>();

        public SensorPaginator(QualaNorClient client)
            : base(client, "Sensors/GetFilteredSensors")
        {
        }

        /// <summary>
        /// Rebuilt for every page load, so no filter state carries over between pages; for
        /// ordering, only the property name string is sent.
        /// </summary>
        protected override void ConfigurePagingRequest(PagingRequest pagingRequest)
        {
            var filter = new SensorIndexFilter();

            pagingRequest.Filter = filter;
            pagingRequest.OrderBy = new OrderSelectorCollection
            {
                new OrderSelector
                {
                    PropertyName = nameof(ViewModels.Server.Sensor.FullName)
                },
            };
        }
    }
}
