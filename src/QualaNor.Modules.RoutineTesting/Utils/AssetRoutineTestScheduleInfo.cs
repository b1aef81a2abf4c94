/*
 * A property bag for one asset paired with one routine test definition. It carries kind flags, a
 * failure flag and state, and an optional scheduled date and timestamp. It has no behaviour, and
 * it is internal to this assembly.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.SensorTypes;
using DateTimeOffset = System.DateTimeOffset;
using Guid = System.Guid;

namespace QualaNor.Modules.RoutineTesting.Utils;
class AssetRoutineTestScheduleInfo
{
    public Guid AssetId { get; set; }

        public Guid FailureStateId { get; set; }

        public bool HasInterval { get; set; }

        public bool IsMaintenance { get; set; }

        public bool IsService { get; set; }

        public Guid? MaintenanceServiceDefinitionId { get; set; }

        public bool ServiceHasMaintenanceDefinitions { get; set; }

        public bool IsFailed { get; set; }

        /// <summary>
        /// Nullable, so a row can express that no scheduled date exists.
        /// </summary>
        public DateTimeOffset? ScheduledDate { get; set; }

        public DateTimeOffset? Timestamp { get; set; }

        public Guid RoutineTestDefinitionId { get; set; }
}
