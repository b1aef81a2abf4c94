/*
 * Zone criteria on top of the scoped filter: filter mode, search term, name, issue support flag
 * and parent ID.
 */
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.Net.Filters;

public class ZoneIndexFilter : ScopeManagedEntityFilter<Zone>
{
	public FilterMode FilterMode { get; set; }
	public string? SearchTerm { get; set; }
	public string? Name { get; set; }
	public bool? IsIssueSupported { get; set; }
	public Guid? ParentId { get; set; }
}
