/*
 * Narrows user sync to users whose DomainId is Guid.Empty, running on a context it creates itself
 * with full system access.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using System;
using System.Linq;

namespace QualaNor.Core.Sync.Processors
{
    public class AdminUserSyncProcessor : UserSyncProcessor
    {
        /// <summary>
        /// No context is injected; each instance builds its own CoreDbContext.
        /// </summary>
        public AdminUserSyncProcessor()
            : base(new CoreDbContext(AuthContext.FullSystemAccess))
        { }

        protected override IQueryable<User> DbSet => db.Users.Where(m => m.DomainId == Guid.Empty);
    }
}
