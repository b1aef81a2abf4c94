/*
 * Registers the DoseLink module with the host. It exposes fixed module metadata whose version is
 * read from this assembly, and marks the assembly as trusted for DevExpress deserialization during
 * service setup. It adds no menu entries.
 */
using DevExpress.Utils;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace QualaNor.Modules.DoseLink;

public class DoseLinkModule : IModuleRegistration
{
    private readonly Module moduleInfo = new()
    {
        ID = new Guid("07178423-2f8f-4900-8dbe-e8bd9addb5a3"),
        DisplayName = "Gemini DoseLink",
        Name = "DoseLink",
        TypeName = "QualaNor.Modules.DoseLink",
        Version = typeof(DoseLinkModule).GetTypeInfo().Assembly.GetName().Version
    };

    public Module ModuleInfo => moduleInfo;

    public void ConfigureServices(IServiceCollection services)
    {
        // Lets DevExpress deserialize types defined in this assembly.
        DeserializationSettings.RegisterTrustedAssembly(typeof(DoseLinkModule).Assembly);
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu) { }
    
    public void UpdateSystemMenu(MenuBuilder systemMenu) { }
}
