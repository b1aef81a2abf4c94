/*
 * Registers a validator as a transient IEntityValidator, so each resolve creates a new instance
 * and several registrations resolve together as a sequence; the collection is returned for
 * chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database.Validation.EntityValidators.Interfaces;

namespace QualaNor.Core.Extensions;

public static class EntityValidatorServiceCollectionExtensions
{
    public static IServiceCollection AddEntityValidator<TEntityValidator>(this IServiceCollection services)
        where TEntityValidator : class, IEntityValidator
    {
        services.AddTransient<IEntityValidator, TEntityValidator>();
        return services;
    }
}
