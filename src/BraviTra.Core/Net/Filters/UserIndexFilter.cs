/*
 * User criteria on top of the scoped filter: filter mode, enabled flag, user number, first, last
 * and full name, and a search term.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.Net.Filters;

public class UserIndexFilter : ScopeManagedEntityFilter<User>
{
	public FilterMode FilterMode { get; set; }
	public bool? IsEnabled { get; set; }
	public string? UserNumber { get; set; }
	public string? FirstName { get; set; }
	public string? LastName { get; set; }
	public string? FullName { get; set; }
	public string? SearchTerm { get; set; }
}
