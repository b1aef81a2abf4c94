/*
 * Syncs events through the generic set-based processor, matching each event by sensor, trigger and
 * timestamp.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;

namespace QualaNor.Core.Sync.Processors;

public class EventSyncProcessor : DbSetSyncProcessor<Event>
{
	/// <summary>
	/// All three members must be equal for a match, so two events from sensor 2 and trigger 4 at
	/// different timestamps form separate keys, while a second event with the same sensor, trigger
	/// and time gives the same key.
	/// </summary>
	protected override ISyncEqualityComparer<Event> EntityComparer { get; } = new EntityEqualityComparer<Event>(
	                                                                                                            m => new {
	                                                                                                                 m.SensorId,
	                                                                                                                 m.TriggerId,
	                                                                                                                 m.Timestamp
	                                                                                                                }
	                                                                                                           );

	public EventSyncProcessor(CoreDbContext dbContext) : base(dbContext) { }

	protected override IQueryable<Event> DbSet => db.Events;
}
