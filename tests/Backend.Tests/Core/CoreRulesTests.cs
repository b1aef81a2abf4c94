/*
 * Holds three groups of tests. CapabilityTests checks the action and view paths that two
 * sensor-type capabilities grant, and that a capability without a fixed ID fails Validate.
 * LicenseHelperTests checks that a missing or unverifiable licence gives no modules, whether it
 * comes from configuration, the stored domain or user entry. LinqTranslationsTests checks that
 * properties defined by translation expressions run in memory and, after WithTranslations, inside
 * an EF Core query over in-memory SQLite.
 */
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Linq.Translations;
using QualaNor.Authentication.Permissions;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Authorization.Capabilities.SensorType;
using Xunit;

namespace Backend.Tests.Core;

public class CapabilityTests
{
    private static string[] Paths(QualaNor.Core.Authentication.Capabilities.Abstractions.Capability capability, AclResourceType type)
        => capability.Permissions.Where(m => m.ResourceType == type).Select(m => m.ResourcePath).Order().ToArray();

    [Fact]
    public void A_capability_grants_the_actions_and_views_it_names_and_nothing_else()
    {
        var view = new CanViewSensorTypesCapability();
        var add = new CanAddSensorTypesCapability();

        // Paths take the form the action check compares against: "/{controller}/{action}".
        Assert.Equal(new[]
        {
            "/CustomSensorTypes/GetOne", "/Menu/GetSiteMenu", "/Menu/GetSiteMenuForRole", "/SensorTypes/GetFilteredAssetTypes", "/SensorTypes/GetMany", "/SensorTypes/GetOne",
            "/SensorTypes/GetOption", "/SensorTypes/GetOptions", "/SensorTypes/GetSensorTypes",
        }, Paths(view, AclResourceType.Action));
        Assert.Equal(new[] { "~/Views/SensorType/Index.cshtml" }, Paths(view, AclResourceType.View));
        Assert.DoesNotContain("/CustomSensorTypes/Save", Paths(view, AclResourceType.Action));

        // The add capability is the view capability plus exactly its own two grants.
        Assert.Equal(Paths(view, AclResourceType.Action).Append("/CustomSensorTypes/Save").Order(), Paths(add, AclResourceType.Action));
        Assert.Equal(new[] { "/#//CustomSensorType/Edit", "~/Views/SensorType/Index.cshtml" }, Paths(add, AclResourceType.View));
        // Every grant of the add capability, including the edit view, is at Read level.
        Assert.All(add.Permissions, m => Assert.Equal(AccessLevel.Read, m.Permissions));

        // Each is stored under its own fixed ID and its type's name.
        view.Validate();
        add.Validate();
        Assert.NotEqual(view.ID, add.ID);
        Assert.Equal(typeof(CanAddSensorTypesCapability).FullName, add.Name);
    }

    [Fact]
    public void A_capability_without_a_fixed_id_is_refused()
    {
        Assert.Throws<InvalidOperationException>(() => new NoIdCapability().Validate());
    }

    /// <summary>
    /// Declares only the display texts and no ID, which is the case Validate refuses.
    /// </summary>
    private sealed class NoIdCapability : QualaNor.Core.Authentication.Capabilities.Abstractions.Capability
    {
        public override string DisplayName => "No ID";
        public override string Description => "No ID";
    }
}

public class LicenseHelperTests
{
    // A well-formed licence that would name modules; without the maker's key it can't be validated.
    private const string LicenseXml =
        "<License><Id>1</Id><Type>Standard</Type><Expiration>2099-01-01</Expiration>" +
        "<Customer><Name>Test</Name></Customer><ProductFeatures><Feature name=\"Modules\">Sync,Video</Feature></ProductFeatures>" +
        "<Signature>AAAA</Signature></License>";

    private static LicenseHelper Create(string configuredLicense, Domain domain)
    {
        var services = new ServiceCollection();
        // Registers the Domain only when one is given, so a null domain leaves it out of the
        // provider altogether.
        if (domain != null)
            services.AddSingleton(domain);
        var scopeFactory = services.BuildServiceProvider().GetRequiredService<IServiceScopeFactory>();
        // Options.Create wraps the licensing settings in an IOptions, as dependency injection
        // would hand them to the helper.
        return new LicenseHelper(Options.Create(new LicensingOptions { License = configuredLicense }), scopeFactory);
    }

    [Fact]
    public void Without_a_key_there_is_no_licence_and_no_module()
    {
        var license = Create(null, new Domain { ID = Guid.NewGuid() }).GetLicense();

        // Assert.Same: a missing configured licence yields the shared LicenseInfo.None object, not
        // a new empty one.
        Assert.Same(LicenseInfo.None, license);
        Assert.False(license.IsValid);
        Assert.Null(license.Modules);
        Assert.False(LicenseHelper.TryParse("", out _));
    }

    [Fact]
    public void A_refused_key_yields_no_module_whether_configured_stored_or_entered()
    {
        // The configured licence is given as Base64 of the XML, and the stored domain key as the
        // plain XML.
        var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(LicenseXml));
        var helper = Create(base64, new Domain { ID = Guid.NewGuid(), LicenseKey = LicenseXml });

        var stored = helper.GetLicense();
        Assert.False(stored.IsValid);
        Assert.Null(stored.Modules);
        Assert.NotEmpty(stored.ValidationErrors);

        // Entering the key is refused too, so nothing is saved.
        Assert.False(helper.UpdateLicense(LicenseXml, out var entered));
        // Even when the key is refused, the out value is an object carrying errors rather than
        // null.
        Assert.Null(entered.Modules);
        Assert.Contains(entered.ValidationErrors, m => m.Contains("cannot be validated"));

        Assert.False(LicenseHelper.TryParse("not xml", out var malformed));
        // TryParse also fills its out value on failure, so reading Modules does not throw.
        Assert.Null(malformed.Modules);
    }
}

public class LinqTranslationsTests
{
    public class Person
    {
        /// <summary>
        /// Each static field registers a translation for its property. It also keeps a compiled
        /// form, which the property getter evaluates in memory.
        /// </summary>
        private static readonly CompiledExpression<Person, string> fullName =
            DefaultTranslationOf<Person>.Property(m => m.FullName).Is(m => m.First + " " + m.Last);
        private static readonly CompiledExpression<Person, bool> isAdult =
            DefaultTranslationOf<Person>.Property(m => m.IsAdult).Is(m => m.Age >= 18);
        // A translation that uses another one.
        private static readonly CompiledExpression<Person, string> label =
            DefaultTranslationOf<Person>.Property(m => m.Label).Is(m => m.IsAdult ? m.FullName : "minor");

        public int Id { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
        public int Age { get; set; }

        public string FullName => fullName.Evaluate(this);
        public bool IsAdult => isAdult.Evaluate(this);
        public string Label => label.Evaluate(this);
    }

    private sealed class PeopleContext(DbContextOptions<PeopleContext> options) : DbContext(options)
    {
        public DbSet<Person> People => Set<Person>();
    }

    [Fact]
    public void Translated_properties_are_expanded_and_run_inside_an_ef_query()
    {
        // An in-memory SQLite database lives only while its connection is open, so the test opens
        // one connection and hands it to EF for the whole test.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using var db = new PeopleContext(new DbContextOptionsBuilder<PeopleContext>().UseSqlite(connection).Options);
        db.Database.EnsureCreated();
        db.People.AddRange(
            new Person { Id = 1, First = "Ada", Last = "Byron", Age = 36 },
            new Person { Id = 2, First = "Tim", Last = "Byron", Age = 12 },
            new Person { Id = 3, First = "Ada", Last = "Smith", Age = 50 });
        db.SaveChanges();
        // Detaches the seeded people, so the queries below build new Person objects from the rows.
        db.ChangeTracker.Clear();

        // WithTranslations expands IsAdult, FullName and, inside Select, Label into their
        // expressions. With ages 36, 12 and 50 against the limit of 18, Id 2 is dropped. Ids 1 and
        // 3 both start with "Ada", so both are kept.
        var query = db.People.Where(m => m.IsAdult && m.FullName.StartsWith("Ada")).OrderBy(m => m.Id).Select(m => m.Label).WithTranslations();

        // The computed properties reach SQLite as SQL, not as unmapped members.
        Assert.DoesNotContain("FullName", query.ToQueryString());
        Assert.Equal(new[] { "Ada Byron", "Ada Smith" }, query.ToArray());
        // Evaluated in memory after AsEnumerable, where Label uses the compiled forms. Id 2, aged
        // 12, gets "minor".
        Assert.Equal(new[] { "Ada Byron", "minor", "Ada Smith" }, db.People.OrderBy(m => m.Id).AsEnumerable().Select(m => m.Label));

        // Without the expansion EF cannot run it.
        Assert.Throws<InvalidOperationException>(() => db.People.Where(m => m.IsAdult).ToArray());
    }
}
