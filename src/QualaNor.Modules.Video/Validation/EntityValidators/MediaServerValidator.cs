/*
 * Rejects a save in which an added or modified media server would share its name, or its host and
 * port pair, with another server in the same batch or already stored. For each such server it
 * merges the batch with matching database rows. On the first duplicate found, it throws a
 * ValidationException with a localized message. All names are checked before any host and port
 * pair.
 */
using System;
using System.Linq;
using Sylenix.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Modules.Video.Resources;

namespace QualaNor.Modules.Video.Validation.EntityValidators;

public class MediaServerValidator() : EntityValidator<MediaServer>
{
    #region EntityValidator<MediaServer>

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var mediaServers = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<MediaServer>()
            .ToArray();

        foreach (var mediaServer in mediaServers)
        {
            var exists =
                mediaServers
                .Union(dbContext.MediaServers.Where(m => m.Name == mediaServer.Name))
                .Where(m => m.Name == mediaServer.Name)
                .GroupBy(m => m.Name)
                .Any(m => m.Count() > 1, out _);

            if (exists)
            {
                var errorMessage = string.Format(LocalizedText.MediaServerValidator_DuplicateName_ExceptionFormat, mediaServer.Name);
                throw new ValidationException(errorMessage);
            }
        }

        foreach (var mediaServer in mediaServers)
        {
            var exists =
                mediaServers
                .Union(dbContext.MediaServers.Where(m => m.Host == mediaServer.Host && m.Port == mediaServer.Port))
                .Where(m => m.Host == mediaServer.Host && m.Port == mediaServer.Port)
                .GroupBy(m => new { m.Host, m.Port })
                .Any(m => m.Count() > 1, out _);

            if (exists)
            {
                var errorMessage = string.Format(LocalizedText.MediaServerValidator_DuplicateHostAndPort_ExceptionFormat, mediaServer.Host, mediaServer.Port);
                throw new ValidationException(errorMessage);
            }
        }
    }

    #endregion
}
