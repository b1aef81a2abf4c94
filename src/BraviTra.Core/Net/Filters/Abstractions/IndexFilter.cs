/*
 * Base for the index filters: an optional connection ID and an entity Guid.
 */
using System;

namespace BraviTra.Core.Net.Filters.Abstractions;

public class IndexFilter
{
	public string? ConnectionId { get; set; }
	public Guid EntityId { get; set; }
}
