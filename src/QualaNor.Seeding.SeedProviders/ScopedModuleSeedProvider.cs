/*
 * Seeds a single ScopedModule at startup, using the base faker's rules plus a ModuleId taken from
 * the module registration named "Enterprise".
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Modules;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

public class ScopedModuleSeedProvider : DbEntitySeedProvider<ScopedModule>
{
    private readonly IEnumerable<IModuleRegistration> moduleRegistrations;

    public ScopedModuleSeedProvider(IEnumerable<IModuleRegistration> moduleRegistrations)
    {
        this.moduleRegistrations = moduleRegistrations;
    }

    /// <inheritdoc/>
    public override SeedExecutionMode ExecutionMode => SeedExecutionMode.Startup;

    /// <inheritdoc />
    public override int GenerateCount => 1;

    protected override Faker<ScopedModule> CreateFaker()
    {
        // First throws InvalidOperationException when no registration has that name, so seeding
        // stops here if none is registered.
        var enterpriseModule = moduleRegistrations.First(m => m.ModuleInfo.Name == "Enterprise");

        return base.CreateFaker()
            .RuleFor(e => e.ModuleId, _ => enterpriseModule.ModuleInfo.ID);
    }
}
