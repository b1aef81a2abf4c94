/*
 * A routine test definition that may belong to a service definition, linked by a nullable id and
 * by the matching object; ServiceDefinition in turn lists its maintenance definitions.
 */
using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting
{
    public class MaintenanceDefinition : Abstractions.RoutineTestDefinition
    {
        public MaintenanceDefinition() : base()
        {
        }


        private Guid? serviceDefinitionId;
        public Guid? ServiceDefinitionId
        {
            get => serviceDefinitionId;
            set => SetProperty(ref serviceDefinitionId, value);
        }



        private ServiceDefinition serviceDefinition;
        public ServiceDefinition ServiceDefinition
        {
            get => serviceDefinition;
            set => SetProperty(ref serviceDefinition, value);
        }
    }
}
