/*
 * Loads one page of server results at a time and exposes the paging state for binding. GoToIndex
 * builds a PagingRequest from the page index and page size. The subclass adds its filter and
 * ordering through ConfigurePagingRequest, and client.Page sends the request to the subclass's
 * relative URI. Items is then refilled and PageCount, CurrentIndex and TotalResultsCount are
 * recomputed. Changes to CurrentIndex or PageCount also announce PageButtons, whose window of page
 * numbers is derived from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Models;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Extensions;
using BraviTra.Core.Net;
using BraviTra.Core.Paginators.Paging;

namespace BraviTra.Core.Paginators.Abstractions
{
    public abstract class Paginator<TItem> : NotifyPropertyChanged, IPaginator<TItem>
    {
        protected readonly QualaNorClient client;
        protected readonly string relativeUri;
        /// <summary>
        /// Page size for every request; it starts at 10 and only subclasses can change it.
        /// </summary>
        private int resultsPerPage = 10;
        private int currentIndex;
        private int pageCount;
        private int totalResultsCount;

        protected abstract void ConfigurePagingRequest(PagingRequest pagingRequest);
        private static ILogger log => LogHelper.GetLogger<Paginator<TItem>>();

        public GuiObservableCollection<TItem> Items { get; set; } = new GuiObservableCollection<TItem>();

        protected Paginator(QualaNorClient client, string relativeUri)
        {
            this.client = client;
            this.relativeUri = relativeUri;
        }

        public int ResultsPerPage
        {
            get => resultsPerPage;
            protected set => SetProperty(ref resultsPerPage, value);
        }

        public int CurrentIndex
        {
            get => currentIndex;
            protected set => SetProperty(ref currentIndex, value);
        }

        public int PageCount
        {
            get => pageCount;
            protected set => SetProperty(ref pageCount, value);
        }

        public int TotalResultsCount
        {
            get => totalResultsCount;
            protected set => SetProperty(ref totalResultsCount, value);
        }

        /// <summary>
        /// Returns up to nine zero-based page indices, centred on the current page where possible.
        /// With 20 pages at index 10: ceil(9/2)=5, and 10 lies in 5..15, so the buttons are 6..14.
        /// At index 17 (above 15) the window pins to the end, 11..19. At index 3 (below 5) it stays
        /// at 0..8. With 4 pages it is simply 0..3.
        /// </summary>
        public IReadOnlyCollection<int> PageButtons
        {
            get
            {
                var pageButtons = new List<int>();

                var pageCount = PageCount;
                var currentIndex = CurrentIndex;
                var maxButtons = 9;
                var buttonCount = Math.Min(pageCount, maxButtons);

                for (var i = 0; i < buttonCount; i++)
                {
                    var index = i;

                    if (pageCount > buttonCount)
                    {
                        if ((currentIndex >= Math.Ceiling(buttonCount / 2d)) && (currentIndex <= (pageCount - Math.Ceiling(buttonCount / 2d))))
                        {
                            index = currentIndex + i - (int)Math.Floor(buttonCount / 2d);
                        }

                        else if (currentIndex > (pageCount - Math.Ceiling(buttonCount / 2d)))
                        {
                            index = pageCount + i - buttonCount;
                        }
                    }

                    pageButtons.Add(index);
                }

                return pageButtons.ToArray();
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper that returns before the page loads; any failure is only logged,
        /// so callers cannot await the load or see its errors.
        /// </summary>
        public void GoToIndexAsync(int pageIndex)
        {
            Task.Run(async () =>
            {
                try
                {
                    await GoToIndex(pageIndex).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when loading the paginator."), ex);
                }
            });
        }

        public async Task GoToIndex(int pageIndex)
        {
            var resultsPerPage = ResultsPerPage;
            var pagingRequest = new PagingRequest
            {
                Skip = pageIndex * resultsPerPage,
                Take = resultsPerPage
            };

            // Runs after Skip and Take are set, and the values below are derived from the request
            // after the subclass has seen it.
            ConfigurePagingRequest(pagingRequest);

            var pagingResponse = await client.Page<TItem>(pagingRequest, relativeUri).ConfigureAwait(false);
            
            Items.Repopulate(pagingResponse.Items);
            // For example, 95 results with Take 10 give ceil(9.5)=10 pages, and Skip 30 gives
            // index 3. A Take of 0 yields 0 for both instead of dividing by zero.
            PageCount = pagingRequest.Take == 0 ? 0 : (int)Math.Ceiling((double) pagingResponse.TotalResultsCount / pagingRequest.Take.Value);
            CurrentIndex = pagingRequest.Take == 0 ? 0 : (int)Math.Floor((double) pagingRequest.Skip / pagingRequest.Take.Value);
            TotalResultsCount = pagingResponse.TotalResultsCount;
        }

        protected override void SendPropertyChanged(string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);

            // Re-entering this override for PageButtons matches neither name, so the extra
            // notification does not recurse.
            if ((propertyName == nameof(CurrentIndex)) || (propertyName == nameof(PageCount)))
            {
                SendPropertyChanged(nameof(PageButtons));
            }
        }
    }
}
