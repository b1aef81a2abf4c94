using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Newtonsoft.Json;

namespace QualaNor.Core.Sync
{
    /// <summary>
    /// Decides whether a client and host copy carry the same data, ignoring the audit dates and
    /// navigation properties.
    /// </summary>
    public class SyncComparer<T> where T : class
    {
        /// <summary>
        /// GetProperty returns null when T lacks one of these, and the null entries then just match
        /// nothing in Except.
        /// </summary>
        static readonly IReadOnlyCollection<PropertyInfo> IGNORED_PROPERTIES = new PropertyInfo[]
        {
            typeof(T).GetProperty("DateCreated"),
            typeof(T).GetProperty("DateModified"),
            typeof(T).GetProperty("DateDeleted"),
        };

        private readonly IReadOnlyCollection<PropertyInfo> comparisonProperties;

        public SyncComparer(IEntityType entityType) => comparisonProperties = typeof(T).GetProperties().Except(IGNORED_PROPERTIES).Where(property => entityType.FindNavigation(property) == null).ToArray();

        public bool AreSyncEquivalent(T? clientEntity, T? hostEntity)
        {
            bool areEquivalent;

            if (clientEntity is null || hostEntity is null)
            {
                // a null refers to equivalence, but not between null and non-null.
                areEquivalent = Object.Equals(clientEntity, hostEntity);
            }
            else
            {
                // With change tracking turned off, this is NOT the same instance as that provided from the client.
                var clientEntityFields = comparisonProperties.Select(m => m.GetValue(clientEntity));
                var hostEntityFields = comparisonProperties.Select(m => m.GetValue(hostEntity));

                // an alternative approach is to go field-by-field but this is hard to generalise between records and IDs, so we will compare JSON instead, at least for the moment.
                var clientEntityFieldsJson = JsonConvert.SerializeObject(clientEntityFields);
                var hostEntityFieldsJson = JsonConvert.SerializeObject(hostEntityFields);

                // Values are compared through their serialized JSON text, so it depends on
                // property order and formatting being the same on both sides, which holds because
                // both use the same property list.
                areEquivalent = clientEntityFieldsJson.Equals(hostEntityFieldsJson);
            }

            return areEquivalent;
        }
    }
}
