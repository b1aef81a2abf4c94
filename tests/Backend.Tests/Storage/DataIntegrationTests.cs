using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Backend.Tests.Web;
using DataIntegrationExample;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Extensions;
using Xunit;

namespace Backend.Tests.Storage;

[Collection(nameof(StartTests))]
public class DataIntegrationTests
{
    [Fact]
    public async Task The_examples_pass_moves_the_integration_records_into_the_back_end()
    {
        using var host = new LicensedBackEndHost();
        host.UseKestrel(0);
        host.StartServer();
        await host.AdminClient();
        var token = host.AccessToken("integration");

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
        using (var core = host.Db())
        {
            Assert.Equal(["DS", "HW"], core.Companies.Select(m => m.Code).OrderBy(m => m));
            Assert.Equal("HW", core.Users.Where(m => m.UserNumber == "U-1").Select(m => m.Company.Code).Single());
        }
    }
}
