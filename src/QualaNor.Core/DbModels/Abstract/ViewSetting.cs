using Sylenix;
using Sylenix.Reflection;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// Per-user or per-token view settings. Concrete types are resolved by URL.
    /// </summary>
    [JSViewModel]
    public abstract class ViewSetting : DbEntity
    {
        private static Dictionary<String, Type> lookup;
        /// <summary>
        /// Runs once per app domain. It scans the assembly that holds CoreDbContext for
        /// ViewSettingAttribute, so types in other assemblies are never registered.
        /// </summary>
        static ViewSetting()
        {
            lookup = new Dictionary<String, Type>();

            var assembly = typeof(CoreDbContext).GetTypeInfo().Assembly;

            var modelTypes = assembly.GetTypes()
                .Select(m => new { Type = m, Attributes = m.GetAttributes<ViewSettingAttribute>() })
                .Where(m => m.Attributes.Any());

            foreach(var m in modelTypes)
            {
                foreach (ViewSettingAttribute a in m.Attributes)
                {
                    // Dictionary.Add throws on a duplicate URL, which fails the type initializer
                    // and makes ViewSetting unusable for the rest of the process.
                    Lookup.Add(a.Url, m.Type);
                }
            }
        }

        public ViewSetting()
        {
        }

        /// <summary>
        /// Maps each attribute URL to its model type. The dictionary is shared and mutable.
        /// </summary>
        public static Dictionary<String, Type> Lookup { get { return lookup; } }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual User User { get; set; }

        /// <summary>
        /// Either UserId or TokenId may be null, so a setting can belong to a user, a token, or
        /// neither.
        /// </summary>
        public Guid? UserId { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual AccessToken Token { get; set; }

        public Guid? TokenId { get; set; }
    }
}
