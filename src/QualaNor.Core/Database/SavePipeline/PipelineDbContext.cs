using Sylenix.Observable;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;

namespace QualaNor.Core.Database.SavePipeline
{
    /// <summary>
    ///     Base dbContext that uses SaveChangesPipeline for all SaveChanges operations.
    ///
    ///     Note: this inherits <see cref="Sylenix.Observable.ObservableDbContext"/> to preserve the ChangeWatcher
    ///     <see cref="Microsoft.EntityFrameworkCore.DbContext.SaveChanges(bool)"/> and
    ///     <see cref="Microsoft.EntityFrameworkCore.DbContext.SaveChangesAsync(bool, CancellationToken)"/>
    ///     observer-notification behavior. Without that inheritance, every write performed by this context
    ///     would fire no observation events, which would silently break live query refresh and the
    ///     general "data changed" event fan-out for this context's consumers.
    /// </summary>
    public abstract class PipelineDbContext: ObservableDbContext
    {
        protected PipelineDbContext(DbContextOptions options, SaveChangesPipeline pipeline)
            : base(options)
        {
            // A null pipeline becomes an empty one, so saves still reach the base SaveChangesAsync
            // without any middleware.
            SaveChangesPipeline = pipeline ?? new SaveChangesPipeline(Array.Empty<ISaveChangesMiddleware>());
        }

        public SaveChangesPipeline SaveChangesPipeline { get; }

        /// <summary>
        ///     Synchronous SaveChanges implementation that executes the middleware pipeline.
        /// </summary>
        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            // CancellationToken.None because the synchronous API offers no token.
            var valueTask = ExecuteAsync(acceptAllChangesOnSuccess, CancellationToken.None);

            // IMPORTANT: SaveChanges is synchronous API surface. The pipeline is async-first,
            // so we preserve correctness of pipeline behavior by blocking on the completed task.
            return valueTask.AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        ///     Asynchronous SaveChanges implementation that executes the middleware pipeline.
        /// </summary>
        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            // The base async save is reached only at the end of the middleware chain; calling it
            // directly would skip every middleware.
            return ExecuteAsync(acceptAllChangesOnSuccess, cancellationToken).AsTask();
        }

        private ValueTask<int> ExecuteAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken)
        {
            // A new context per save, so Items and any change to AcceptAllChangesOnSuccess never
            // carry over between saves.
            var context = new SaveChangesContext(this, acceptAllChangesOnSuccess);

            // Terminal operation executed exactly once after middleware.
            return SaveChangesPipeline.ExecuteAsync(context,
                                                    async (accept, token) => await base.SaveChangesAsync(accept, token).ConfigureAwait(false),
                                                    cancellationToken);
        }
    }
}
