/*
 * Registers the simulation services, factories and entity validators with the container. At
 * startup it restarts a simulation if a stored set has runs, and it adds simulation entries to
 * both the main and system menus. SimulationHandler and SimulationRunner are singletons, so every
 * caller shares one runner and the active simulations it tracks.
 */
using Microsoft.Extensions.DependencyInjection;

using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Simulation.Resources;
using QualaNor.Modules.Simulation.Validation.EntityValidators;

using System.Linq;
using System.Reflection;


namespace QualaNor.Modules.Simulation;

/// <summary>
/// Controls all administrator interactions with the <see cref="SimulationSet"/> model.
/// </summary>
public class SimulationModule : IModuleRegistration
{
    #region Fields

    /// <summary>
    /// Module metadata is built once per process, and its version is read from this assembly's
    /// name.
    /// </summary>
    private static readonly Module moduleInfo = new Module
    {
        ID = System.Guid.Parse("01120d49-36ff-4685-88b4-96497f45b02b"),
        Name = "Simulation",
        TypeName = "QualaNor.Modules.Simulation",
        Version = typeof(SimulationModule).GetTypeInfo().Assembly.GetName().Version
    };

    #endregion Fields

    #region Properties

    /// <inheritdoc />
    public Module ModuleInfo => moduleInfo;

    #endregion Properties

    #region Methods

    /// <inheritdoc />
    public void ConfigureServices(IServiceCollection container)
    {
        // One shared handler instance serves every packet, so it holds no per-packet state and
        // takes the database context as an argument.
        _ = container.AddSingleton<ISimulationProvider, SimulationHandler>();
        _ = container.AddSingleton<SimulationRunner>();
        // ActivatorUtilities fills the matching constructor parameter with the given simulation
        // set and resolves the remaining parameters from the provider that created the factory.
        _ = container.AddTransient(serviceProvider =>
            new SensorSetSimulationFactory(simulation =>
                ActivatorUtilities.CreateInstance<SensorSetSimulation>(serviceProvider, [simulation])));

        // The configuration fills SensorSimulation's first parameter, and the scope factory and
        // sensor type accessor come from the container.
        _ = container.AddTransient(serviceProvider =>
            new SensorSimulationFactory(sensorConfiguration =>
                ActivatorUtilities.CreateInstance<SensorSimulation>(serviceProvider, [sensorConfiguration])));

        _ = container.AddEntityValidator<SimulationSetValidator>();
        _ = container.AddEntityValidator<ScenarioPointValidator>();
    }


    /// <inheritdoc />
    public void OnStartup(System.IServiceProvider provider)
    {
        SimulationRunner simulationRunner = provider.GetRequiredService<SimulationRunner>();

        using CoreDbContext db = new(AuthContext.FullSystemAccess);
        // SingleOrDefault throws if more than one set has runs, which stops the startup restart.
        SimulationSet? activeSimulationSet = db.SimulationSets.SingleOrDefault(x => x.SimulationRuns.Count() != 0);

        if (activeSimulationSet is not null)
        {
            simulationRunner.StartSimulation(activeSimulationSet);
        }
    }


    /// <inheritdoc />
    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
        // The main menu entry and the system menu group below open the same simulation set index
        // route.
        _ = mainMenu.AddRange([new UrlMenuItem(LocalizedText.MenuItem_Simulation_Title, null) { Url = "#/Simulation/SimulationSet/Index", Icon = "fa-wave-square" }]);
    }


    /// <inheritdoc />
    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // AddOrUpdateGroup is used instead of a plain add, so a simulation group that already
        // exists is updated rather than added again.
        _ = systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_Simulation_Title, null)
        {
            Items = [
                new UrlMenuItem(Core.Resources.LocalizedText.SimulationSets, null) { Url = "#/Simulation/SimulationSet/Index", Icon = "fa-wave-square" }
            ]
        });
    }

    #endregion Methods
}
