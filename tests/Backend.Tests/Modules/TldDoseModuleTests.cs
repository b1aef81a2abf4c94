/*
 * Tests the passive dosimetry records controller: saving new records with empty IDs, and working
 * out the next issue number for a user and an issue period. Three records share one period: the
 * wearer has numbers 1 and 3, and another user has 7. The wearer's next number in that period must
 * be 4, one above their highest. In the following period, where the wearer has no records, it must
 * be 1. The other user's 7 does not count towards the wearer's number.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.TldDose.Controllers;
using Sylenix.CS.Universal.Classes;
using Xunit;

namespace Backend.Tests.Modules;

public class TldDoseModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        connection.Open();
        // The context is built with full system access on the open in-memory connection, so the
        // schema lasts until the test disposes the connection.
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    private static void Ok(ApiResponse response) => Assert.True(response.Successful, response.Message);

    [Fact]
    public void Saved_passive_records_give_the_next_issue_number_of_the_users_period()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var controller = new PassiveDosimetryRecordsController(db);
        Guid wearer = Guid.NewGuid(), other = Guid.NewGuid();
        var march = new DateOnly(2025, 3, 1);
        // Numbers 1 and 3 leave a gap at 2, so an expected 4 shows the next number follows the
        // highest issued number rather than filling gaps.
        foreach (var (userId, number) in new[] { (wearer, 1), (wearer, 3), (other, 7) })
        {
            var record = new PassiveDosimetryRecord { ID = Guid.Empty, UserId = userId, IssueNumber = number, IssuePeriod = march, DateIssued = march };
            Ok(controller.Save(record));
        }

        Assert.Equal(3, db.PassiveDosimetryRecords.Count());
        Assert.Equal(4, controller.GetNextIssueNumber(new PassiveDosimetryRecord { UserId = wearer, IssuePeriod = march }).Data);
        Assert.Equal(1, controller.GetNextIssueNumber(new PassiveDosimetryRecord { UserId = wearer, IssuePeriod = march.AddMonths(1) }).Data);
    }
}
