/*
 * Adds a shown-to-all electronic issue flag and a search term.
 */
using BraviTra.Core.Net.Filters.Abstractions;

namespace BraviTra.Core.Net.Filters;

public class IssueReturnPromptIndexFilter : IndexFilter
{
	public bool? IsShownToAllElectronicIssue { get; set; }
	public string? SearchTerm { get; set; }
}
