/*
 * Strips trailing whitespace from a user's UserNumber and SecondaryId before they are saved.
 */
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Abstractions;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
  /// <summary>
  /// Provider for trimming certain user fields.
  /// </summary>
  public class UserSanitizer : EntitySanitizer<User>
  {
    #region EntitySanitizer<User> overrides
    public override void SanitizeEntity(CoreDbContext dbContext, User entity)
    {
      // Only the end is trimmed, so leading spaces stay, and null values are left as null.
      if (entity.UserNumber != null)
        entity.UserNumber = entity.UserNumber.TrimEnd();

      if (entity.SecondaryId != null)
        entity.SecondaryId = entity.SecondaryId.TrimEnd();
    }
    #endregion
  }
}
