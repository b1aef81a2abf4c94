/*
 * Checks changes to Domain entities before the base DbValidator<DomainDbContext> checks run. For
 * each modified Domain entry it compares the LicenseKey and SyncMode values that the change
 * tracker holds before and after the change. A license change that the injected ILicenseHelper
 * calls a downgrade is rejected, and so is any change of SyncMode to Periodic. The first failing
 * entry throws, so base.ValidateChanges runs only when every domain passes.
 */
using System;
using System.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database.Validation.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.Core.Sync.Interfaces;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.Database.Validation
{
    public class DomainDbValidator : DbValidator<DomainDbContext>
    {
        private readonly ILicenseHelper licenseHelper;

        public DomainDbValidator(DomainDbContext dbContext, ILicenseHelper licenseHelper)
            : base(dbContext)
        {
            this.licenseHelper = licenseHelper;
        }

        public override void ValidateChanges(DbValidationRequest validationRequest)
        {
            var modifiedDomains = validationRequest.Entries
                .Where(m => m.IsModified() && m.Entity is Domain);

            foreach (var domain in modifiedDomains)
            {
                var originalLicenseKey = (string)domain.OriginalValues[nameof(Domain.LicenseKey)];
                var currentLicenseKey = (string)domain.CurrentValues[nameof(Domain.LicenseKey)];

                // The static Equals treats two null keys as equal, so a domain whose key stays
                // null skips the license check.
                if(!Equals(currentLicenseKey, originalLicenseKey))
                {
                    // A key that does not parse is compared as LicenseInfo.None instead of
                    // stopping validation.
                    var originalLicenseInfo = LicenseHelper.TryParse(originalLicenseKey, out var info) ? info : LicenseInfo.None;
                    var currentLicenseInfo = LicenseHelper.TryParse(currentLicenseKey, out var result) ? result : LicenseInfo.None;

                    if (licenseHelper.IsDowngrade(originalLicenseInfo, currentLicenseInfo))
                    {
                        throw new System.InvalidOperationException(LocalizedText.LicenceHelper_DowngradeNotSupported);
                    }
                }
                var originalSyncMode = (SyncMode)domain.OriginalValues[nameof(Domain.SyncMode)];
                var currentSyncMode = (SyncMode)domain.CurrentValues[nameof(Domain.SyncMode)];
                // Only a change into Periodic is rejected: a domain already in Periodic that stays
                // there passes, and leaving Periodic is allowed.
                if(!Equals(originalSyncMode, currentSyncMode) && currentSyncMode == SyncMode.Periodic)
                {
                    throw new ValidationException(LocalizedText.DomainDbContext_Exception_SyncModeChangedToPeriodic);
                }
            }

            base.ValidateChanges(validationRequest);
        }
    }
}
