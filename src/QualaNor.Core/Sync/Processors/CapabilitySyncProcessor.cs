/*
 * Hooks capabilities into sync through the do-nothing processor base, supplying only the context
 * set it is bound to.
 */
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Processors;

public class CapabilitySyncProcessor : DoNothingSyncProcessor<Capability>
{
	public CapabilitySyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Capability> DbSet => db.Capabilities;
}
