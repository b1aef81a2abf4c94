using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;

using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DcsCompatibility.Resources;
using QualaNor.Modules.DcsCompatibility.Validation.Abstractions;

using System;
using System.Linq;


namespace QualaNor.Modules.DcsCompatibility.Validation.EntityValidators
{
    /// <summary>
    /// Enforces that a role granting CanEditUsers also grants CanEditSensitiveUserData, whether the
    /// change arrives on the role itself or only through its join rows.
    /// </summary>
    public class DcsRoleValidator : DcsEntityValidator<Role>
    {
        private static readonly Guid CANEDITUSERS_CAPABILITY_ID = Guid.Parse("025FEDB2-ABAB-4B0D-A1F0-34D7753FB2E6");
        private static readonly Guid CANEDITSENSITIVEUSERDATA_CAPABILITY_ID = Guid.Parse("B2C3D4E5-F678-49AB-BCDE-2345678901BC");

        
        public DcsRoleValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
           var newRoles = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(e => e.Entity).OfType<Role>();

            // Capability assignments are stored in the CapabilityRole join table, so capability changes are detected via the join rows
            // and the affected Role(s) are then loaded from the database. This validation covers:
            //  - CapabilityRole rows being Added / Modified / Deleted
            //  - Roles being Added / Modified
            var capabilityRoleChanges = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added || m.State == EntityState.Deleted).Select(e => e.Entity).OfType<CapabilityRole>();

            // Deleted join rows are included, so removing only the sensitive-data capability from
            // a role still triggers a check of that role.
            var roleIdsFromJoins = capabilityRoleChanges.Select(cr => cr.RoleId).Distinct();

            // Loads the affected roles from the database; skipped when no join rows changed so no
            // query is issued.
            var rolesFromJoins = roleIdsFromJoins.Any() ? dbContext.Roles.Where(r => roleIdsFromJoins.Contains(r.ID)) : Enumerable.Empty<Role>();

            // Distinct drops a role found both as a tracked entry and through its join rows, so it
            // is checked once.
            var roleCandidates = newRoles.Concat(rolesFromJoins).Distinct();

            foreach (var role in roleCandidates)
            {
                // If the role has CanEditUsers, it must also have CanEditSensitiveUserData
                if (role.Capabilities.Any(m => m.ID == CANEDITUSERS_CAPABILITY_ID))
                {
                    // The first role lacking the required capability throws and rejects the whole
                    // save.
                    if (!role.Capabilities.Any(m => m.ID == CANEDITSENSITIVEUSERDATA_CAPABILITY_ID)) throw new ValidationException(LocalizedText.DcsRoleValidator_Exception_MissingSensitiveDatePermission);
                }
            }
        }
    }
}
