/*
 * Tests two parts of the issue-and-return module. One test drives a qualification controller's
 * save path against an in-memory SQLite core context: a record is saved with an empty ID, then a
 * second object with that ID is saved, and a single stored row must carry the edited values. The
 * other test calls the entry-bar check directly, with no context.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Enterprise.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Mvc.Controllers;
using Sylenix.CS.Universal.Classes;
using Xunit;

namespace Backend.Tests.Modules;

public class IssueReturnEnterpriseModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // An in-memory SQLite database lasts only while its connection is open, so opening it
        // before EnsureCreated keeps the schema and data for the whole test. The caller's using
        // then disposes it.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    private static void Ok(ApiResponse response) => Assert.True(response.Successful, response.Message);

    [Fact]
    public void A_user_qualification_is_saved_new_and_then_edited_in_place()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var controller = new UserQualificationsController(db);
        var qualification = new UserQualification { ID = Guid.Empty, UserId = Guid.NewGuid(), TypeId = Guid.NewGuid(), DateQualified = new DateTimeOffset(2025, 1, 6, 0, 0, 0, TimeSpan.Zero) };

        Ok(controller.Save(qualification));
        var renewed = new DateTimeOffset(2026, 1, 5, 0, 0, 0, TimeSpan.Zero);
        var edit = new UserQualification { ID = qualification.ID, UserId = qualification.UserId, TypeId = Guid.NewGuid(), DateQualified = renewed, ManualExpiryDate = renewed.AddYears(1) };
        Ok(controller.Save(edit));

        // Clearing the tracker makes the query below read rows from the database rather than
        // return tracked instances, so the assertion sees what was stored.
        db.ChangeTracker.Clear();
        var stored = Assert.Single(db.UserQualifications.ToList());
        // Comparing the stored ID with the first object's ID relies on the first Save having
        // written the assigned ID back into that object.
        Assert.Equal((qualification.ID, edit.TypeId, renewed, renewed.AddYears(1)), (stored.ID, stored.TypeId, stored.DateQualified, stored.ManualExpiryDate));
    }

    [Fact]
    public void A_user_barred_from_entry_is_refused_an_issue()
    {
        var check = new UserInhibitEntryCheck();

        // The check gets null as its first argument, and the result is expected to follow the
        // user's InhibitEntry flag alone.
        Assert.Equal(PassOrFail.Pass, check.CheckCanIssue(null, new IssueCheckParameters { User = new User { InhibitEntry = false } }).Result);
        var refused = check.CheckCanIssue(null, new IssueCheckParameters { User = new User { InhibitEntry = true } });
        Assert.Equal(PassOrFail.Fail, refused.Result);
        // A refusal must also carry a non-empty failure message, not just a Fail result.
        Assert.False(string.IsNullOrEmpty(refused.FailureMessage));
    }
}
