/*
 * Registers the in-memory message bus as the single IMessageBus, with its options as a singleton
 * so the container can build it.
 */
using Foundatio.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.Extensions
{
    public static class MessageBusServiceCollectionExtensions
    {
        public static IServiceCollection UseInMemoryMessageBus(this IServiceCollection services)
        {
            services.AddSingleton<InMemoryMessageBusOptions>();
            services.AddSingleton<IMessageBus, InMemoryMessageBus>();

            return services;
        }
    }
}
