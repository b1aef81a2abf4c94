/*
 * Gives a filter a free-text search term to apply.
 */
namespace QualaNor.Modules.Interfaces;

public interface ISearchFilter
{
    string? SearchTerm { get; set; }
}
