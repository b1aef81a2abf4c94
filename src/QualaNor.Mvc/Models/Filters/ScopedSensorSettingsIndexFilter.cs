/*
 * Adds an optional, case-insensitive group-name substring criterion to the scope-based filter for
 * scoped sensor settings. The name is read through the linked SensorSettings.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class ScopedSensorSettingsIndexFilter : ScopeManagedEntityFilter<ScopedSensorSettings>
    {
        public string GroupName
        {
            get;
            set;
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<System.Func<ScopedSensorSettings, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(GroupName))
            {
                // Both the SensorSettings reference and its GroupName are null-checked first, so
                // records lacking either are excluded.
                expressions.Add(m => m.SensorSettings != null && m.SensorSettings.GroupName != null && m.SensorSettings.GroupName.ToUpper().Contains(GroupName.ToUpper()));
            }

            return expressions;
        }
    }
}
