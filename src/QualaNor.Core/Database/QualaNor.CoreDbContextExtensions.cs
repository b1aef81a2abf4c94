/*
 * Extension methods on CoreDbContext that check access tokens, list the modules the current
 * license allows, and build queries over queued sync items. ValidateToken finds the token through
 * FindAccessToken and turns each failure into an UnauthorizedAccessException with a localized
 * message, so a caller gets a token row only when it exists and has not expired. The two module
 * methods load their whole table before filtering in memory. The two queue methods return
 * unexecuted queries sorted by InsertOrder, and they differ only in whether they select the Host
 * or Client side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Modules;
using QualaNor.SensorTypes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using System.Collections.Concurrent;
using QualaNor.Core.Database;
using QualaNor.Core.Resources;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync;
using QualaNor.Client.Shared;
using System.Security.Cryptography;

namespace QualaNor.Core.Database
{
    public static partial class CoreDbContextExtensions
    {
        /// <summary>
        /// Not a compiled query: that would keep the scope of the first context it ran with, so the
        /// tokens of any other domain would never be found.
        /// </summary>
        private static AccessToken FindAccessToken(this CoreDbContext db, string token)
        {
            return db.AccessTokens.FirstOrDefault(m => m.Token == token);
        }

        /// <summary>
        /// Checks run in this order: missing token, unknown token, then expiry, and each has its
        /// own message; a null and an empty string both count as missing.
        /// </summary>
        public static AccessToken ValidateToken(this CoreDbContext db, string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new UnauthorizedAccessException(LocalizedText.TokenControl_AccessTokenRequired);

            var result = FindAccessToken(db, token);

            if (result == null)
                throw new UnauthorizedAccessException(LocalizedText.TokenControl_InvalidAccessToken);

            // A token with no DateExpires never expires; otherwise it fails only when the expiry
            // is strictly earlier than now in UTC, so one expiring at this exact instant still
            // passes.
            if (result.DateExpires.HasValue)
                if (result.DateExpires.Value < DateTimeOffset.UtcNow)
                    throw new UnauthorizedAccessException(LocalizedText.TokenControl_ExpiredAccessToken);

            return result;
        }

        public static IEnumerable<Modules.Module> GetLicencedModules(this CoreDbContext db, Core.Authentication.ILicenseHelper licenseHelper)
        {
            // ToList reads every module row into memory, so IsLoaded and the license check below
            // are evaluated in process, not in the database.
            var modules = db.Modules.ToList().Where(m => m.IsLoaded);

            var license = licenseHelper.GetLicense();

            // The license is fetched once here, but the filter is lazy and runs when the caller
            // enumerates; a license whose Modules is null yields no modules instead of throwing.
            modules = modules.Where(m => license.Modules != null && license.Modules.Contains(m.TypeName));

            return modules;
        }

        public static IEnumerable<ScopedModule> GetLicencedModulesForScope(this CoreDbContext db, Core.Authentication.ILicenseHelper licenseHelper)
        {
            // Same approach as GetLicencedModules: deleted rows are dropped, then each scoped
            // module is matched through its Module's TypeName.
            var modules = db.ScopedModules.ToList().Where(m => !m.IsDeleted);

            var license = licenseHelper.GetLicense();

            modules = modules.Where(m => license.Modules != null && license.Modules.Contains(m.Module.TypeName));

            return modules;
        }

        public static IQueryable<SyncQueueItem> GetHostQueue(this CoreDbContext db,Guid syncOccurrenceId, string syncProcessorFullName,SyncChangeType syncChangeType)
        {
            // Only builds the query; nothing runs until it is enumerated. It pins one sync
            // occurrence, one processor by full name, the host side and one change type, and
            // InsertOrder returns items in queue order.
            return db.Set<SyncQueueItem>()
                .Where(m => m.SyncOccurrenceId == syncOccurrenceId && m.SyncProcessorFullName == syncProcessorFullName && m.ClientOrHost == ClientOrHost.Host && m.ChangeType == syncChangeType)
                .OrderBy(x => x.InsertOrder);
        }

        /// <summary>
        /// Mirror of GetHostQueue, selecting the client-side items instead.
        /// </summary>
        public static IQueryable<SyncQueueItem> GetClientQueue(this CoreDbContext db, Guid syncOccurrenceId, string syncProcessorFullName, SyncChangeType syncChangeType)
        {
            var result = db.Set<SyncQueueItem>()
                .Where(m => m.SyncOccurrenceId == syncOccurrenceId && m.SyncProcessorFullName == syncProcessorFullName && m.ClientOrHost == ClientOrHost.Client && m.ChangeType == syncChangeType)
                .OrderBy(x => x.InsertOrder);

            return result;
        }

    }
}
