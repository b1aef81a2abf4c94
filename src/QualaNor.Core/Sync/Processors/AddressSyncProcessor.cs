/*
 * Syncs addresses from the Addresses set through the DbSet-based processor, treating two addresses
 * as the same entity only when their IDs match.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class AddressSyncProcessor : DbSetSyncProcessor<Address>
    {
        /// <summary>
        /// Unlike the content-keyed processors, this comparer gives no second way to match
        /// addresses that carry different IDs.
        /// </summary>
        protected override ISyncEqualityComparer<Address> EntityComparer { get; }
            = new EntityEqualityComparer<Address>(m => new { m.ID });

        public AddressSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<Address> DbSet => db.Addresses;
    }
}
