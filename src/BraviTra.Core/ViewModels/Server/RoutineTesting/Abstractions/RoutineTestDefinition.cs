/*
 * Abstract base for a routine test definition. It holds identifying text (name, code,
 * description), the asset types it applies to, how often it repeats and how early it may be
 * renewed, an optional failure state, the field definitions that make up the test, and the results
 * recorded against it. Every property raises change notifications through SetProperty. Subclasses
 * such as the maintenance and service definitions add their own links.
 */
using Sylenix.CS.Models;

using BraviTra.Core.ViewModels.Server.Abstract;

using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions
{
    public abstract class RoutineTestDefinition : Entity
    {
        public RoutineTestDefinition() : base()
        {
            // The three collections are created here rather than left null, so callers can add to
            // them at once; replacing one through its setter raises a change for that property,
            // while edits inside a collection do not go through SetProperty.
            assetTypes = new GuiObservableCollection<AssetTypeRoutineTestDefinitionRelationship>();
            routineTestFieldDefinitions = new GuiObservableCollection<RoutineTestFieldDefinition>();
            results = new GuiObservableCollection<RoutineTestResult>();
        }



        private string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        private string code;
        public string Code
        {
            get => code;
            set => SetProperty(ref code, value);
        }

        private string description;
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        private GuiObservableCollection<AssetTypeRoutineTestDefinitionRelationship> assetTypes;
        public GuiObservableCollection<AssetTypeRoutineTestDefinitionRelationship> AssetTypes
        {
            get => assetTypes;
            set => SetProperty(ref assetTypes, value);
        }


        /// <summary>
        /// Interval and EarlyRenewalPeriod start null; DateTimeInterval.ToTimeSpan turns either one
        /// into a span.
        /// </summary>
        private DateTimeInterval interval;
        public DateTimeInterval Interval
        {
            get => interval;
            set => SetProperty(ref interval, value);
        }

        private DateTimeInterval earlyRenewalPeriod;
        public DateTimeInterval EarlyRenewalPeriod
        {
            get => earlyRenewalPeriod;
            set => SetProperty(ref earlyRenewalPeriod, value);
        }

        /// <summary>
        /// Null when no failure state is set.
        /// </summary>
        private Guid? failureStateId;
        public Guid? FailureStateId
        {
            get => failureStateId;
            set => SetProperty(ref failureStateId, value);
        }

        private GuiObservableCollection<RoutineTestFieldDefinition> routineTestFieldDefinitions;
        public GuiObservableCollection<RoutineTestFieldDefinition> RoutineTestFieldDefinitions
        {
            get => routineTestFieldDefinitions;
            set => SetProperty(ref routineTestFieldDefinitions, value);
        }

        private GuiObservableCollection<RoutineTestResult> results;
        public GuiObservableCollection<RoutineTestResult> Results
        {
            get => results;
            set => SetProperty(ref results, value);
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }


        /// <summary>
        /// Returns Name, which is null until it is set.
        /// </summary>
        public override string ToString()
            => Name;
    }
}
