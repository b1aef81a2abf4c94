/*
 * Lets access tokens take part in the shared DbSet-based sync, reading them from the context's
 * AccessTokens set and treating two tokens as the same entity when their Token values match.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class AccessTokenSyncProcessor : DbSetSyncProcessor<AccessToken>
    {
        /// <summary>
        /// Equality rests on Token alone, so two tokens with different IDs but the same Token
        /// string compare equal.
        /// </summary>
        protected override ISyncEqualityComparer<AccessToken> EntityComparer { get; }
            = new EntityEqualityComparer<AccessToken>(m => new { m.Token });

        public AccessTokenSyncProcessor(CoreDbContext dbContext)
            : base(dbContext)
        { }

        protected override IQueryable<AccessToken> DbSet => db.AccessTokens;
    }
}
