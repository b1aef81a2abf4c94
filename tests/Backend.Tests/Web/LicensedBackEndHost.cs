using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;

namespace Backend.Tests.Web;

/// <summary>
/// The back end as Program starts it, behind the licence check: this host alone replaces the licence
/// helper with one that grants telemetry and every module of the start.
/// </summary>
public class LicensedBackEndHost : BackEndHost
{
    public const string AdminPassword = "Admin-Pa55word!";

    private sealed class TestLicense : ILicenseHelper
    {
        private readonly LicenseInfo license = new()
        {
            IsValid = true,
            LicensedTo = "tests",
            Expires = DateTime.UtcNow.AddDays(30),
            IsTelemetryEnabled = true,
            Modules = QualaNor.Mvc.Startup.Startup.Modules.Select(m => m.ModuleInfo.TypeName).ToArray(),
        };

        public LicenseInfo GetLicense() => license;
        public bool UpdateLicense(string licenseKey, out LicenseInfo newLicense) => LicenseHelper.TryParse(licenseKey, out newLicense);
        public bool IsDowngrade(LicenseInfo existingLicense, LicenseInfo newLicense) => false;
        public bool AnyLicensedSensors() => true;
        public bool IsSensorTypeLicensed(SensorType sensorType) => true;
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        base.ConfigureWebHost(builder);
        builder.ConfigureTestServices(services => services.Replace(ServiceDescriptor.Singleton<ILicenseHelper, TestLicense>()));
    }

    /// <summary>A client signed in as the first administrator (created on first use).</summary>
    public async Task<HttpClient> AdminClient(string username = "admin@example.com")
    {
        var client = CreateClient();
        await CreateAdmin(client, AdminPassword, username);
        await client.PostAsync("/Account/Login", Form(("Username", username), ("Password", AdminPassword)));
        return client;
    }

    /// <summary>Adds the named modules (their TypeName) to the account through Modules/Save, each after its dependencies.</summary>
    public async Task AddModules(HttpClient client, params string[] typeNames)
    {
        using var db = Db();
        var modules = db.Modules.ToList();
        var added = db.ScopedModules.Select(m => m.ModuleId).ToHashSet();
        async Task Add(QualaNor.Modules.Module module)
        {
            if (!added.Add(module.ID))
                return;
            foreach (var dependency in module.Dependencies ?? [])
                await Add(modules.Single(m => m.ID == dependency.ID));
            var response = await client.PostAsync("/Modules/Save", Form(("ID", Guid.Empty.ToString()), ("ModuleId", module.ID.ToString())));
            var body = await response.Content.ReadAsStringAsync();
            if (!body.Contains("\"Successful\":true", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException($"Modules/Save {module.TypeName}: {body}");
        }
        foreach (var typeName in typeNames)
            await Add(modules.Single(m => m.TypeName == typeName));
    }
}
