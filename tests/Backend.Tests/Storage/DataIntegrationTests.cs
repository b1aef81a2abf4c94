using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Backend.Tests.Web;
using DataIntegrationExample;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Extensions;
using QualaNor.DataIntegration.Options;
using QualaNor.DataIntegration.Services;
using Xunit;

namespace Backend.Tests.Storage;

[Collection(nameof(StartTests))]
public class DataIntegrationTests
{
    private sealed class PackageInformation : IPackageInformationService
    {
        public string DisplayName => "Data Integration Tests";
        public string Name => "DataIntegration.Tests";
        public Version Version => new(1, 0);
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Answers the import API as the server does: the version check succeeds and every record is
    /// added. Returns the body of the import request.
    /// </summary>
    private static async Task<string> ServeImport(HttpListener listener)
    {
        string importBody = null;
        while (importBody == null)
        {
            var context = await listener.GetContextAsync();
            using var reader = new StreamReader(context.Request.InputStream);
            string body = await reader.ReadToEndAsync();
            string reply = "{\"Successful\":true}";
            if (context.Request.Url!.AbsolutePath == "/api/Company/Import")
            {
                importBody = body;
                reply = "{\"Successful\":true,\"Data\":{\"AddedCount\":1,\"UpdatedCount\":0,\"Failures\":[]}}";
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }

        return importBody;
    }

    [Fact]
    public async Task The_processor_sends_a_waiting_record_to_the_import_api_and_removes_it()
    {
        string serverUrl = $"http://127.0.0.1:{FreePort()}/";
        using var listener = new HttpListener();
        listener.Prefixes.Add(serverUrl);
        listener.Start();

        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "storage-tests", Guid.NewGuid().ToString("N")));
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["StorageOptions:DefaultAppDataLocation"] = folder.FullName })
            .Build();
        var dbOptions = new DbContextOptionsBuilder<DataIntegrationDbContext>();
        dbOptions.ConfigureDatabaseConnection(configuration);

        var services = new ServiceCollection()
            .Configure<ImportClientOptions>(o => o.ServerUrl = serverUrl)
            .Configure<ImportOptions>(o => { })
            .Configure<TransactionHistoryOptions>(o => { })
            .AddSingleton<IPackageInformationService, PackageInformation>()
            .AddTransient<ImportClient>()
            .BuildServiceProvider();

        using var db = new DataIntegrationDbContext(dbOptions.Options);
        db.Database.EnsureCreated();
        db.CompanyImports.Add(new CompanyImportModel { Name = "Harbour Works", Code = "HW" });
        db.SaveChanges();

        var served = ServeImport(listener);
        await new DbIntegrationProcessor(db, services).Process(CancellationToken.None);

        var transaction = Assert.Single(db.TransactionHistory);
        Assert.Null(transaction.ErrorMessage);
        Assert.Equal(1, transaction.AddedCount);
        Assert.Equal(0, transaction.FailedCount);
        Assert.Empty(db.CompanyImports);
        Assert.Contains("Harbour+Works", await served);
    }

    [Fact(Skip = "Waits on issue 15: the import API refuses an Admin-role token (302 to Account/AccessDenied) until that role is granted the import actions.")]
    public async Task The_examples_pass_moves_the_integration_records_into_the_back_end()
    {
        using var host = new LicensedBackEndHost();
        host.UseKestrel(0);
        host.StartServer();
        await host.AdminClient();
        string token;
        using (var scope = host.Services.CreateScope())
        using (var core = new CoreDbContext(AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID)))
        {
            var accessToken = scope.ServiceProvider.GetRequiredService<QualaNor.Mvc.Controllers.TokenControl>().GenerateAccessToken(core);
            accessToken.Name = "integration";
            accessToken.RoleId = FixedRoleProvider.Instance.AdminRole.ID;
            core.AccessTokens.Add(accessToken);
            core.SaveChanges();
            token = accessToken.Token;
        }

        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["ImportClientOptions:ServerUrl"] = host.ClientOptions.BaseAddress.ToString(),
            ["ImportClientOptions:AccessToken"] = token,
            ["StorageOptions:DefaultAppDataLocation"] = Directory.CreateTempSubdirectory("integration-").FullName,
        }).Build();
        var dbOptions = new DbContextOptionsBuilder<DataIntegrationDbContext>();
        dbOptions.ConfigureDatabaseConnection(configuration);
        using (var db = new DataIntegrationDbContext(dbOptions.Options))
        {
            db.Database.EnsureCreated();
            db.CompanyImports.AddRange(
                new CompanyImportModel { Name = "Harbour Works", Code = "HW" },
                new CompanyImportModel { Name = "Dock Services", Code = "DS" },
                new CompanyImportModel { Code = "NN" });
            db.UserImports.Add(new UserImportModel { FirstName = "Ada", LastName = "Lind", UserNumber = "U-1", Company = "HW" });
            db.SaveChanges();
        }

        var transactions = await IntegrationPass.Run(configuration, CancellationToken.None);

        var companies = Assert.Single(transactions, m => m.TableName == "CompanyImports");
        Assert.Equal((2, 1), (companies.AddedCount, companies.FailedCount));
        Assert.Equal(1, Assert.Single(transactions, m => m.TableName == "UserImports").AddedCount);
        using (var db = new DataIntegrationDbContext(dbOptions.Options))
        {
            Assert.Equal("NN", Assert.Single(db.CompanyImports).Code);
            Assert.Empty(db.UserImports);
            Assert.Equal(LocalizedText.Company_Exception_NameRequired, Assert.Single(db.ImportFailures).ErrorMessage);
        }
        using (var scope = host.Services.CreateScope())
        using (var core = new CoreDbContext(AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID)))
        {
            Assert.Equal(["DS", "HW"], core.Companies.Select(m => m.Code).OrderBy(m => m));
            Assert.Equal("HW", core.Users.Where(m => m.UserNumber == "U-1").Select(m => m.Company.Code).Single());
        }
    }
}
