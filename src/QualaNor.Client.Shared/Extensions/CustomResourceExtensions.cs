/*
 * Looks up custom resource strings by key in a sequence of ICustomResource entries. The
 * resource-type overload builds the lookup key through CustomResourceManager.GetCustomResourceKey
 * and then calls the string-key overload. That overload returns the matching entry's Value or,
 * when nothing matches, CustomResourceManager.GetDefaultValue for the key.
 */
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.Linq;

namespace QualaNor.Client.Shared.Extensions
{
    public static class CustomResourceExtensions
    {
        public static bool TryGetCustomResource(this IEnumerable<ICustomResource> customResources, string key, out string value)
        {
            // Any with an out parameter reports whether an entry has this key and hands back the
            // matched entry for reading its Value.
            var result = customResources.Any(m => m.Key == key, out var customResource);
            // When no entry matches, value is null and the method returns false; there is no
            // default fallback here, unlike GetCustomResourceOrDefault.
            value = result ? customResource.Value : null;
            return result;
        }

        public static string GetCustomResourceOrDefault(this IEnumerable<ICustomResource> customResources, string resourceKey, Type resourceType)
        {
            // Both arguments are checked before the key is built, so a null throws
            // ArgumentNullException instead of reaching CustomResourceManager.
            if (resourceType == null)
            { throw new ArgumentNullException(nameof(resourceType)); }

            if (resourceKey == null)
            { throw new ArgumentNullException(nameof(resourceKey)); }

            var customResourceKey = CustomResourceManager.GetCustomResourceKey(resourceType, resourceKey);
            var customResourceValue = customResources.GetCustomResourceOrDefault(customResourceKey);
            return customResourceValue;
        }

        public static string GetCustomResourceOrDefault(this IEnumerable<ICustomResource> customResources, string customResourceKey)
        {
            if (customResourceKey == null)
            { throw new ArgumentNullException(nameof(customResourceKey)); }

            string value;
            if (customResources.Any(m => m.Key == customResourceKey, out ICustomResource customResource))
            {
                value = customResource.Value;
            }
            else
            {
                // The default is looked up with the same combined key, so defaults and overrides
                // share one key space.
                value = CustomResourceManager.GetDefaultValue(customResourceKey);
            }
            return value;
        }
    }
}
