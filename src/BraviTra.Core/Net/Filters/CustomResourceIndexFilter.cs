/*
 * Key and value criteria added to the base index filter.
 */
using BraviTra.Core.Net.Filters.Abstractions;

namespace BraviTra.Core.Net.Filters;

public class CustomResourceIndexFilter : IndexFilter
{
	public string? Key { get; set; }
	public string? Value { get; set; }
}
