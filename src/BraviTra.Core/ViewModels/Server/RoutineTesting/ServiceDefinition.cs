/*
 * A routine test definition that groups maintenance definitions. The collection starts empty, and
 * each MaintenanceDefinition can point back here through ServiceDefinitionId and
 * ServiceDefinition.
 */
using Sylenix.CS.Models;


namespace BraviTra.Core.ViewModels.Server.RoutineTesting
{
    public class ServiceDefinition : Abstractions.RoutineTestDefinition
    {
        public ServiceDefinition() : base()
        {
            maintenanceDefinitions = new GuiObservableCollection<MaintenanceDefinition>();
        }



        private GuiObservableCollection<MaintenanceDefinition> maintenanceDefinitions;
        public GuiObservableCollection<MaintenanceDefinition> MaintenanceDefinitions
        {
            get => maintenanceDefinitions;
            set => SetProperty(ref maintenanceDefinitions, value);
        }
    }
}
