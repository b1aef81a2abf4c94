/*
 * Rejects a save when a comment's content is edited by a user other than its commenter, or when a
 * comment file entity in the save holds a comment from another user. It also rejects a save that
 * changes any of a comment's fixed link properties. The current user's id comes from
 * dbContext.Auth, and each rule scans the change-tracker entries in validationRequest. The first
 * rule that fails throws a ValidationException, so only one message is reported per save.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using System.ComponentModel.DataAnnotations;
using QualaNor.Core.Resources;

namespace QualaNor.Core.Database.Validation.EntityValidators;

public class DbEntityCommentValidator : EntityValidator<DbEntityComment>
{
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var currentUserId = dbContext.Auth.Id;

        // This query is lazy and runs at the check below. It keeps modified comment entries whose
        // original and current Content values compare as unequal.
        var modified = validationRequest.Entries
            .Where(m => m.IsModified() && m.Entity is DbEntityComment)
            .Where(m => m.OriginalValues["Content"] != m.CurrentValues["Content"]);


        if(modified.Select(m => m.Entity).OfType<DbEntityComment>().Any(m => m.CommenterId != currentUserId))
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_EditAnotherUsersComment_Exception);
        }

        // This rule ignores entry state, so it covers every comment file entity present in the
        // request. A single comment by another user in its Comments collection blocks the whole
        // save.
        if (
            validationRequest.Entries
                .Select(m => m.Entity)
                .OfType<DbEntityCommentFileEntity>()
                .Any(m => m.Comments.Any(a => a.CommenterId != currentUserId))
        )
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_EditAnotherUsersComment_Exception);
        }

        // Names of modified properties are pooled across all modified comments, so one comment
        // changing AssetId fails the save even if the others are untouched. The lazy query is
        // enumerated again by each Contains below.
        var changedProperties = validationRequest.Entries
            .Where(m => m.IsModified() && m.Entity is DbEntityComment)
            .SelectMany(m => m.Properties)
            .Where(p => p.IsModified())
            .Select(p => p.Metadata.Name);

        // When several link properties change at once, the order of these checks decides which
        // message is shown.
        if(changedProperties.Contains(nameof(DbEntityComment.CommenterId)))
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_CommenterIdCannotBeChanged_Exception);
        }

        if(changedProperties.Contains(nameof(DbEntityComment.AssetId)))
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_AssetIdCannotBeChanged_Exception);
        }

        if(changedProperties.Contains(nameof(DbEntityComment.UserId)))
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_UserIdCannotBeChanged_Exception);
        }

        if (changedProperties.Contains(nameof(DbEntityComment.RoutineTestResultId)))
        {
            throw new ValidationException(LocalizedText.DbEntityCommentValidator_RoutineTestResultIdCannotBeChanged_Exception);
        }
    }
}
