/*
 * Asset type criteria on the base filter: search term, names, category and a probe flag.
 */
using BraviTra.Core.Net.Filters.Abstractions;

namespace BraviTra.Core.Net.Filters;

public class AssetTypeIndexFilter : IndexFilter
{
	public string? SearchTerm { get; set; }
	public string? DisplayName { get; set; }
	public string? Name { get; set; }
	public Guid? CategoryId { get; set; }
	public bool? IsProbe { get; set; }
}
