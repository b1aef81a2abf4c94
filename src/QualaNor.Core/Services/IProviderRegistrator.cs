/*
 * Registers or updates a custom provider from its definition, and removes one given a definition
 * of the same type.
 */
using QualaNor.Providers.Custom;

namespace QualaNor.Core.Services;

public interface IProviderRegistrator
{
    void RegisterOrUpdateCustomProvider(ICustomProviderDefinition providerDefinition);

    void RemoveCustomProvider(ICustomProviderDefinition providerDefinition);
}
