/*
 * Keeps a registry of providers keyed by name, ignoring case, seeded with the built-in providers
 * at construction and extended at runtime with custom providers built from definitions. Lookups
 * read the shared thread-safe dictionary. Registration either updates an existing custom provider
 * in place through the factory or creates a new one. In both cases it then attaches the sensor
 * type whose ID matches the provider's configuration. A definition whose name collides with a
 * built-in provider is renamed before it is used as a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Core.Services;
using QualaNor.Mvc.Resources;
using QualaNor.Providers;
using QualaNor.Providers.Custom;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Services {
    public class ProviderAccessor : IProviderAccessor, IProviderRegistrator {
        private readonly IEnumerable<Provider> systemProviders;
        /// <summary>
        /// Both lookup and registration use this one map, so "Foo" and "foo" name the same
        /// provider.
        /// </summary>
        private readonly ThreadSafeDictionary<string, Provider> providerLookup = new ThreadSafeDictionary<string, Provider>(StringComparer.OrdinalIgnoreCase);
        private readonly CustomProviderFactory customProviderFactory;
        private readonly ISensorTypeAccessor sensorTypeAccessor;

        public ProviderAccessor(IEnumerable<Provider> systemProviders, CustomProviderFactory customProviderFactory, ISensorTypeAccessor sensorTypeAccessor) {
            this.systemProviders = systemProviders;
            this.customProviderFactory = customProviderFactory;
            this.sensorTypeAccessor = sensorTypeAccessor;

            foreach (var sp in systemProviders) {
                this.providerLookup.Add(sp.Name, sp);
            }
        }

        #region IProviderAccessor
        public IReadOnlyCollection<Provider> Providers {
            get {
                // The values are copied into an array, so callers get a snapshot that later
                // registrations or removals do not change.
                return providerLookup.Select(x => x.Value).ToArray();
            }
        }

        public Provider FindByName(string providerName) {
            // Null or empty names return null without reaching the dictionary.
            if (string.IsNullOrEmpty(providerName)) {
                return null;
            }
            // When no provider has that name, the out value stays null and that is what is
            // returned.
            providerLookup.TryGetValue(providerName, out var result);
            return result;
        }
        #endregion

        #region IProviderRegistrator

        public void RegisterOrUpdateCustomProvider(ICustomProviderDefinition providerDefinition) {
            // Guard against clobbering a built-in Provider.
            if (systemProviders.Any(x => string.Equals(x.Name, providerDefinition.Name, StringComparison.OrdinalIgnoreCase))) {
                // The definition object itself is renamed, so the caller's instance changes and
                // the suffixed name becomes the key below. For example, a custom "Alpha" that
                // collides with the built-in "alpha" is keyed as "Alpha (" plus the localized
                // suffix plus ")".
                providerDefinition.Name = $"{providerDefinition.Name} ({LocalizedText.ProviderAccessor_DuplicateNameAppendedString})";
            }
            var key = providerDefinition.Name;
            

            if (providerLookup.TryGetValue(key, out var existingProvider)) {
                // A key that maps to a provider that is not custom cannot be updated, so this
                // throws instead of replacing it.
                if (existingProvider is not CustomProvider customExistingProvider) {
                    throw new Exception(LocalizedText.ProviderAccessor_OverrideSystemProvider_Exception);
                }
                customProviderFactory.UpdateProvider(customExistingProvider, providerDefinition);
                // Single throws if no sensor type, or more than one, matches the configured ID.
                // The sensor type is resolved from the new configuration's ID after the update, as
                // for new providers, so the configuration always carries its own sensor type.
                customExistingProvider.Configuration.SensorType = sensorTypeAccessor.SensorTypes.Single(x => x.ID == customExistingProvider.Configuration.SensorTypeId);
                // The provider is stored again under its Name as read after the update.
                providerLookup.AddOrUpdate(existingProvider.Name, customExistingProvider);
            } else {
                var newProvider = customProviderFactory.GetProvider(providerDefinition);
                newProvider.Configuration.SensorType = sensorTypeAccessor.SensorTypes.Single(x => x.ID == newProvider.Configuration.SensorTypeId);
                providerLookup.AddOrUpdate(newProvider.Name, newProvider);
            }
        }

        public void RemoveCustomProvider(ICustomProviderDefinition provider) {
            // Removes by the definition's Name, ignoring case; a name that is not present leaves
            // the map unchanged.
            providerLookup.TryRemove(provider.Name, out var removedProvider);
        }
        #endregion
    }
}
