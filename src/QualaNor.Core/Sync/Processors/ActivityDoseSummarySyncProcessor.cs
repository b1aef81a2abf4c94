/*
 * Syncs activity dose summaries through a one-way processor that is fixed to the host-to-client
 * direction. It reads summaries from the ActivityDoseSummaries set and treats two summaries as the
 * same entity when they share an ActivityId.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class ActivityDoseSummarySyncProcessor : OneWaySyncProcessor<ActivityDoseSummary>
    {
        /// <summary>
        /// Keying on ActivityId alone makes two summaries for the same activity compare equal,
        /// whatever their other values hold.
        /// </summary>
        protected override ISyncEqualityComparer<ActivityDoseSummary> EntityComparer { get; }
            = new EntityEqualityComparer<ActivityDoseSummary>(m => new { m.ActivityId });

        public ActivityDoseSummarySyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<ActivityDoseSummary> DbSet => db.ActivityDoseSummaries;

        /// <summary>
        /// This value tells the one-way base class which single direction this processor handles.
        /// </summary>
        protected override SyncOperationDirection SyncOperationDirection => SyncOperationDirection.HostToClient;
    }
}
