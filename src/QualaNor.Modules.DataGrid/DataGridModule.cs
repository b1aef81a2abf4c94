using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules.DataGrid;

/// <summary>
/// The data-grid dashboards (DataGridController and its capabilities); it needs no services or menu
/// entries of its own.
/// </summary>
public class DataGridModule : IModuleRegistration
{
    private static readonly Module moduleInfo = new()
    {
        ID = new Guid("5FE1C5B9-937A-42A7-8F64-3576E9848EBB"),
        Name = "DataGrid",
        DisplayName = "Data Grid",
        TypeName = "QualaNor.Modules.DataGrid",
        Version = typeof(DataGridModule).GetTypeInfo().Assembly.GetName().Version
    };

    public Module ModuleInfo => moduleInfo;

    public void ConfigureServices(IServiceCollection services)
    {
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
    }
}
