/*
 * Registers a sanitizer as a transient IEntitySanitizer, so each resolve creates a new instance
 * and several registrations resolve together as a sequence; the collection is returned for
 * chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;

namespace QualaNor.Core.Extensions;

public static class EntitySanitizerServiceCollectionExtensions
{
    public static IServiceCollection AddEntitySanitizer<TEntitySanitizer>(this IServiceCollection services)
        where TEntitySanitizer : class, IEntitySanitizer
    {
        services.AddTransient<IEntitySanitizer, TEntitySanitizer>();
        return services;
    }
}
