/*
 * Page navigation contract exposing the current index, page count, page size, total results and
 * page buttons. It has a Task-returning GoToIndex and a void GoToIndexAsync. The generic form adds
 * a settable item collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraviTra.Core.Paginators.Abstractions;

public interface IPaginator
{
    int CurrentIndex { get; }

    IReadOnlyCollection<int> PageButtons { get; }

    int PageCount { get; }

    int ResultsPerPage { get; }

    int TotalResultsCount { get; }

    Task GoToIndex(int pageIndex);

    void GoToIndexAsync(int pageIndex);
}

public interface IPaginator<TItem> : IPaginator
{
    Sylenix.CS.Models.GuiObservableCollection<TItem> Items { get; set; }
}
