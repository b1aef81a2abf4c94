/*
 * Builds the sync key for a comment-file link by hashing CommentId and FileId. The key depends on
 * that pair, and the database context is unused.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Abstractions;

namespace QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders
{
    public class DbEntityCommentDbFileEntityRelationshipKeyBuilder : SyncEntryKeyBuilder<DbEntityCommentDbFileEntityRelationship>
    {
        public override byte[] GenerateKey(CoreDbContext dbContext, DbEntityCommentDbFileEntityRelationship entity)
        {
            return Sha256Convert(entity.CommentId, entity.FileId);
        }
    }
}
