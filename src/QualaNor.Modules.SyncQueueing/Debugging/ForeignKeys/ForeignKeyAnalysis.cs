/*
 * Holds the outcome of checking an entity's foreign keys: the entity itself and, for each key, the
 * principal row found for it or null.
 */
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Modules.SyncQueueing.Debugging.ForeignKeys;

public class ForeignRelationship
{
	public IForeignKey ForeignKey { get; init; } = null!;

	public object? PrincipalEntity { get; init; }

	/// <summary>
	/// Prints the key's property names joined by commas, then the principal entity or the text
	/// null, e.g. "StateId: null".
	/// </summary>
	public override string ToString() =>
		$"{ForeignKey.Properties.Select(m => m.Name).StringJoin(", ")}: {PrincipalEntity ?? "null"}";
}

public class ForeignKeyAnalysis
{
	public object? Entity { get; init; }

	public IReadOnlyCollection<ForeignRelationship> ForeignRelationships { get; init; } = new List<ForeignRelationship>();
}
