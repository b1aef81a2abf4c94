/*
 * Round-trips custom texts through CustomResourceCsvManager on an in-memory SQLite database.
 * Export writes rows as CSV, and Import reads them back into CustomResources, returning added and
 * updated counts and failures by row index. Importing a key's default value removes its stored
 * row.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Modules.Enterprise.Models;
using QualaNor.Modules.Enterprise.Services;
using Xunit;

namespace Backend.Tests.Modules;

public class EnterpriseModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // An in-memory SQLite database lives only while its connection is open, so the connection
        // is opened before EnsureCreated builds the schema on it.
        connection.Open();
        // Built with full system access. SuppressValidation below lets the imported rows save
        // without validation.
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    [Fact]
    public void Custom_texts_exported_as_csv_are_imported_as_added_changed_or_reset_to_the_default()
    {
        // Foreign keys are off, so rows save without the rows they would reference.
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var csv = new CustomResourceCsvManager(db);
        // Takes the first default resource with a non-empty value, giving a known key and its
        // default text.
        var (key, defaultValue) = CustomResourceManager.GetDefaultResourceValues().First(m => !string.IsNullOrEmpty(m.Value));
        // Each import first exports the rows, so every case goes through both CSV writing and
        // reading.
        var import = (params (string Key, string Value)[] rows) =>
            csv.Import(new MemoryStream(csv.Export(rows.Select(m => new CustomResourceImportModel { Key = m.Key, Value = m.Value }))));

        // The comma and quotes test CSV quoting. The unknown key in the second row is expected as
        // a failure.
        var added = import((key, "Site, \"North\""), ("No.Such.Key", "x"));
        Assert.Equal((1, 0), (added.AddedCount, added.UpdatedCount));
        // Failure indexes count from zero, so the second row is index 1.
        Assert.Equal(1, Assert.Single(added.Failures).Index);
        Assert.Equal("Site, \"North\"", db.CustomResources.Single().Value);

        Assert.Equal(1, import((key, "Site South")).UpdatedCount);
        Assert.Equal("Site South", db.CustomResources.Single().Value);

        // Importing the default value counts as an update and deletes the stored row.
        Assert.Equal(1, import((key, defaultValue)).UpdatedCount);
        Assert.Empty(db.CustomResources);
    }
}
