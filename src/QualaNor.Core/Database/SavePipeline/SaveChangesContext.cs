/*
 * Carries one save through the pipeline: the DbContext being saved, an accept flag that middleware
 * may change before the terminal save reads it, and a free-form Items bag.
 */
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.Database.SavePipeline
{
    public sealed class SaveChangesContext
    {
        public IDictionary<object, object> Items { get; } = new Dictionary<object, object>();

        public SaveChangesContext(DbContext dbContext, bool acceptAllChangesOnSuccess)
        {
            DbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
            AcceptAllChangesOnSuccess = acceptAllChangesOnSuccess;
        }
        public DbContext DbContext { get; }

        public bool AcceptAllChangesOnSuccess { get; set; }
    }
}
