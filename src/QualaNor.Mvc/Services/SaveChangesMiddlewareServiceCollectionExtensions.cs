/*
 * Registers the save-changes middlewares and the SaveChangesPipeline as transient
 * dependency-injection services. Resolving all ISaveChangesMiddleware services then yields the
 * five listed here.
 */
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using QualaNor.Modules.IssueReturn.SavePipeline.Middleware;

namespace QualaNor.Mvc.Services;

public static class SaveChangesMiddlewareServiceCollectionExtensions
{
    /// <summary>
    /// Generic over the collection type, so callers get their own concrete type back for chaining.
    /// </summary>
    public static TServiceCollection AddSaveChangesMiddlewares<TServiceCollection>(this TServiceCollection services)
        where TServiceCollection : IServiceCollection
    {
        // The container returns IEnumerable<ISaveChangesMiddleware> in this registration order.
        services.AddSaveChangesMiddleware<LoggingSaveMiddleware>();
        services.AddSaveChangesMiddleware<DoseSummaryMiddleware>();
        services.AddSaveChangesMiddleware<ActivityDoseSummaryMiddleware>();
        services.AddSaveChangesMiddleware<SyncChangeTrackingMiddleware>();
        services.AddSaveChangesMiddleware<UserLoginSaveMiddleware>();
        services.AddTransient<SaveChangesPipeline>();

        return services;
    }

    public static IServiceCollection AddSaveChangesMiddleware<TSaveChangesMiddleware>(this IServiceCollection services)
        where TSaveChangesMiddleware : class, ISaveChangesMiddleware
    {
        // AddTransient appends rather than replaces, so registering the same type twice yields it
        // twice.
        services.AddTransient<ISaveChangesMiddleware, TSaveChangesMiddleware>();
        return services;
    }
}
