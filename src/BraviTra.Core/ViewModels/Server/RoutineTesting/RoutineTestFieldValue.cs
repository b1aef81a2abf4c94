/*
 * Records the value entered for one field of one routine test result. It links the field
 * definition, the result and the custom field value, each as an id plus an object. Only the field
 * definition object is marked JsonIgnore, so that link survives serialization through its id
 * alone.
 */
using Newtonsoft.Json;

using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;

using QualaNor.SensorTypes.CustomFields.Abstractions;

using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting
{
    public class RoutineTestFieldValue : Entity
    {
        public RoutineTestFieldValue() : base()
        {

        }



        private RoutineTestFieldDefinition routineTestFieldDefinition;
        /// <summary>
        /// Skipped by Newtonsoft.Json, so RoutineTestFieldDefinitionId must be set for serialized
        /// data to keep this link.
        /// </summary>
        [JsonIgnore]
        public RoutineTestFieldDefinition RoutineTestFieldDefinition
        {
            get => routineTestFieldDefinition;
            set => SetProperty(ref routineTestFieldDefinition, value);
        }

        private Guid routineTestFieldDefinitionId;
        public Guid RoutineTestFieldDefinitionId
        {
            get => routineTestFieldDefinitionId;
            set => SetProperty(ref routineTestFieldDefinitionId, value);
        }

        private RoutineTestResult routineTestResult;
        public RoutineTestResult RoutineTestResult
        {
            get => routineTestResult;
            set => SetProperty(ref routineTestResult, value);
        }

        private Guid routineTestResultId;
        public Guid RoutineTestResultId
        {
            get => routineTestResultId;
            set => SetProperty(ref routineTestResultId, value);
        }

        private CustomFieldValue customFieldValue;
        public CustomFieldValue CustomFieldValue
        {
            get => customFieldValue;
            set => SetProperty(ref customFieldValue, value);
        }

        private Guid customFieldValueId;
        public Guid CustomFieldValueId
        {
            get => customFieldValueId;
            set => SetProperty(ref customFieldValueId, value);
        }
    }
}
