/*
 * Joins an asset type to a routine test definition through two Guid keys. The navigation
 * properties are excluded from JSON, so only the ids are serialized.
 */
using System;

using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    public class AssetTypeRoutineTestDefinitionRelationship: DbEntity
    {
        public Guid AssetTypeId { get; set; }
        [JsonIgnore]
        public virtual AssetType AssetType { get; set; }

        public Guid RoutineTestDefinitionId { get; set; }
        [JsonIgnore]
        public virtual RoutineTestDefinition RoutineTestDefinition { get; set; }

        public override string ToString()
        {
            // The text is the asset type followed by the test definition when both navigations are
            // loaded; otherwise the base ToString is used.
            if (RoutineTestDefinition != null && AssetType != null)
            {
                return $"{AssetType} {RoutineTestDefinition}";
            }

            return base.ToString();
        }
    }
}
