using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
namespace QualaNor.Core.Database.SavePipeline
{
    public sealed class SaveChangesPipeline
    {
        public SaveChangesPipeline(IEnumerable<ISaveChangesMiddleware> middlewares)
        {
            // Copied to a list so that later changes to the source sequence do not reorder or
            // alter the chain.
            Middlewares = (middlewares ?? Array.Empty<ISaveChangesMiddleware>()).ToList();
        }

        public IReadOnlyList<ISaveChangesMiddleware> Middlewares { get; }

        public ValueTask<int> ExecuteAsync(SaveChangesContext context, Func<bool, CancellationToken, ValueTask<int>> terminal, CancellationToken cancellationToken)
        {
            // Build pipeline once per execution - moving build time to middleware constructor is nearly impossible flexibility-wise
            SaveChangesDelegate next = ct => terminal(context.AcceptAllChangesOnSuccess, ct);

            // Wrap from end to start so execution order matches registration order.
            for (var i = Middlewares.Count - 1; i >= 0; i--)
            {
                // Copied into locals so each closure captures its own middleware and successor
                // instead of the shared loop variables.
                var current = Middlewares[i];
                var nextCopy = next;
                next = ct => current.InvokeAsync(context, nextCopy, ct);
            }

            // With no middleware this calls the terminal directly.
            return next(cancellationToken);
        }
    }
}
