/*
 * Attaches one custom field to a routine test definition, together with a flag and a list of
 * custom field values that describe failure conditions. Links to the custom field definition and
 * to the owning test definition are each kept as an id and as an object, and every property raises
 * change notifications through SetProperty.
 */
using Sylenix.CS.Models;
using Newtonsoft.Json;

using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;

using QualaNor.SensorTypes.CustomFields.Abstractions;

using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting
{
    public class RoutineTestFieldDefinition : Entity
    {
        public RoutineTestFieldDefinition() : base()
        {
            failureConditions = new GuiObservableCollection<CustomFieldValue>();
        }



        private Guid customFieldDefinitionId;
        public Guid CustomFieldDefinitionId
        {
            get => customFieldDefinitionId;
            set => SetProperty(ref customFieldDefinitionId, value);
        }

        private CustomFieldDefinition customFieldDefinition;
        public CustomFieldDefinition CustomFieldDefinition
        {
            get => customFieldDefinition;
            set => SetProperty(ref customFieldDefinition, value);
        }

        /// <summary>
        /// A plain stored flag; nothing in this class derives it from FailureConditions.
        /// </summary>
        private bool isFailing;
        public bool IsFailing
        {
            get => isFailing;
            set => SetProperty(ref isFailing, value);
        }

        private GuiObservableCollection<CustomFieldValue> failureConditions;
        public GuiObservableCollection<CustomFieldValue> FailureConditions
        {
            get => failureConditions;
            set => SetProperty(ref failureConditions, value);
        }

        private Guid routineTestDefinitionId;
        public Guid RoutineTestDefinitionId
        {
            get => routineTestDefinitionId;
            set => SetProperty(ref routineTestDefinitionId, value);
        }

        private RoutineTestDefinition routineTestDefinition;

        public RoutineTestDefinition RoutineTestDefinition
        {
            get => routineTestDefinition;
            set => SetProperty(ref routineTestDefinition, value);
        }



        /// <summary>
        /// Shows the custom field's name, or falls back to the base ToString when the field object
        /// is not loaded or its name is null.
        /// </summary>
        public override string ToString()
            => CustomFieldDefinition?.Name ?? base.ToString();
    }
}
