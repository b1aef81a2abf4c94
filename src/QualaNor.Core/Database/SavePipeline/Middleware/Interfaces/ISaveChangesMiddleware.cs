namespace QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;

/// <summary>
/// Middleware that can intercept and modify save operations.
/// Middleware components are chained together - each can decide whether to call
/// the next middleware or short-circuit the pipeline.
/// </summary>
public interface ISaveChangesMiddleware
{
    /// <summary>
    /// Invokes the middleware logic.
    /// </summary>
    /// <param name="context">The context containing all information about the save operation.</param>
    /// <param name="next">Delegate to call the next middleware in the pipeline.</param>
    /// <param name="cancellationToken">Cancellation token for the operation.</param>
    /// <returns>The number of state entries written to the database.</returns>
    ValueTask<int> InvokeAsync(
        SaveChangesContext context,
        SaveChangesDelegate next,
        CancellationToken cancellationToken);
}
