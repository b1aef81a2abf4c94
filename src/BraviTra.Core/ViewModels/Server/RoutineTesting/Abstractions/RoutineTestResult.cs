/*
 * Abstract base for one recorded run of a routine test against an asset: when it happened, its
 * result state, an optional expiry date and the field values captured. Links to its definition and
 * its asset are each held as an id and as an object. The definition object is skipped by
 * Newtonsoft.Json, which leaves RoutineTestDefinitionId to carry that link.
 */
using Sylenix.CS.Models;

using Newtonsoft.Json;

using BraviTra.Core.ViewModels.Server.Abstract;

using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions
{
    public abstract class RoutineTestResult : Entity
    {
        public RoutineTestResult() : base()
        {
            routineTestFieldValues = new GuiObservableCollection<RoutineTestFieldValue>();
        }



        private DateTimeOffset timestamp;
        public DateTimeOffset Timestamp
        {
            get => timestamp;
            set => SetProperty(ref timestamp, value);
        }

        private RoutineTestResultState state;
        public RoutineTestResultState State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        private Guid routineTestDefinitionId;
        public Guid RoutineTestDefinitionId
        {
            get => routineTestDefinitionId;
            set => SetProperty(ref routineTestDefinitionId, value);
        }

        private RoutineTestDefinition routineTestDefinition;
        /// <summary>
        /// Also keeps the cycle of definition to Results and back to the definition out of the
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public RoutineTestDefinition RoutineTestDefinition
        {
            get => routineTestDefinition;
            set => SetProperty(ref routineTestDefinition, value);
        }

        private Guid assetId;
        public Guid AssetId
        {
            get => assetId;
            set => SetProperty(ref assetId, value);
        }

        private Abstract.Asset asset;
        public Abstract.Asset Asset
        {
            get => asset;
            set => SetProperty(ref asset, value);
        }

        private GuiObservableCollection<RoutineTestFieldValue> routineTestFieldValues;
        public GuiObservableCollection<RoutineTestFieldValue> RoutineTestFieldValues
        {
            get => routineTestFieldValues;
            set => SetProperty(ref routineTestFieldValues, value);
        }

        private DateTimeOffset? expiryDate;
        public DateTimeOffset? ExpiryDate
        {
            get => expiryDate;
            set => SetProperty(ref expiryDate, value);
        }


        /// <summary>
        /// Uses the default DateTimeOffset format for the current culture.
        /// </summary>
        public override string ToString()
            => Timestamp.ToString();
    }
}
