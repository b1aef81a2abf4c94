/*
 * Tests the passbook part of the classified-workers module, each test against its own in-memory
 * SQLite database. The tests cover the issue check that refuses a worker whose passbooks are all
 * sent out, the passbook record validator's rules, and the index filter by facility. Every test
 * gets its context from Db, so records can be saved in any state. The validator or check is then
 * called directly on the context and its tracked entries.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.ClassifiedWorkers.Models.Filters;
using QualaNor.Modules.ClassifiedWorkers.Validation.EntityValidator;
using QualaNor.Modules.ClassifiedWorkers.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class ClassifiedWorkersModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation, which the tests call themselves.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // The caller owns the connection and disposes it after the context; the in-memory database
        // lasts only while it stays open.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        // EnsureCreated builds the schema from the model on the empty database, so the tables must
        // be created on this already opened connection.
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    /// <summary>
    /// Builds a passbook with a fixed book number. Passing sentOut also fills the sender and an
    /// outgoing dose of 0.2, so the sent-out fields are either all set or all null. For example,
    /// Passbook(id, now-9d, now-2d) is received nine days ago and sent out two days ago.
    /// </summary>
    private static PassbookRecord Passbook(Guid userId, DateTimeOffset received, DateTimeOffset? sentOut = null) => new()
    {
        ID = Guid.NewGuid(), UserId = userId, BookNo = "PB-1", ReceivedTime = received, ReceivedById = Guid.NewGuid(),
        SentOutTime = sentOut, SentOutById = sentOut.HasValue ? Guid.NewGuid() : null, Hp10DoseOut = sentOut.HasValue ? 0.2 : null,
    };

    [Fact]
    public void A_worker_is_refused_an_issue_while_every_one_of_their_passbooks_is_sent_out()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var user = new User { ID = Guid.NewGuid(), FirstName = "Ann", LastName = "Lee" };
        // Runs the check again on each call, so it sees whatever has been saved by then; the user
        // itself is never saved, and the passbooks only carry its ID.
        var check = () => new PassbookOutCheck().CheckCanIssue(db, new IssueCheckParameters { User = user }).Result;

        // With no passbooks at all the worker passes, so a refusal needs at least one passbook.
        Assert.Equal(PassOrFail.Pass, check());

        db.PassbookRecords.Add(Passbook(user.ID, DateTimeOffset.UtcNow.AddDays(-9), DateTimeOffset.UtcNow.AddDays(-2)));
        db.SaveChanges();
        // The only passbook was sent out two days ago, so every passbook is out and the issue
        // fails.
        Assert.Equal(PassOrFail.Fail, check());

        db.PassbookRecords.Add(Passbook(user.ID, DateTimeOffset.UtcNow.AddDays(-1)));
        db.SaveChanges();
        // A second passbook, received a day ago and not sent out, means not every passbook is out,
        // and the check passes again.
        Assert.Equal(PassOrFail.Pass, check());
    }

    /// <summary>
    /// Each case changes one thing on the new record or on the stored one; only the unchanged
    /// "valid" case is expected to pass.
    /// </summary>
    [Theory]
    [InlineData("valid", true)]
    [InlineData("no book number", false)]
    [InlineData("sent out by nobody", false)]
    [InlineData("sent out before received", false)]
    [InlineData("negative dose", false)]
    [InlineData("received before the last stored record", false)]
    [InlineData("sender changed", false)]
    public void A_passbook_record_is_saved_only_within_the_validator_rules(string change, bool accepted)
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var userId = Guid.NewGuid();
        // A stored record received five days ago and sent out four days ago; it is the record the
        // later cases are measured against.
        var stored = Passbook(userId, DateTimeOffset.UtcNow.AddDays(-5), DateTimeOffset.UtcNow.AddDays(-4));
        db.PassbookRecords.Add(stored);
        db.SaveChanges();

        // Received an hour ago and not sent out, this record is valid as built.
        var record = Passbook(userId, DateTimeOffset.UtcNow.AddHours(-1));
        switch (change)
        {
            case "no book number": record.BookNo = ""; break;
            // Sets a sent-out time but leaves SentOutById and the outgoing dose null.
            case "sent out by nobody": record.SentOutTime = DateTimeOffset.UtcNow; break;
            // Fills all three sent-out fields, so the only rule broken is the time, one hour
            // before receipt.
            case "sent out before received": (record.SentOutTime, record.SentOutById, record.Hp10DoseOut) = (record.ReceivedTime.AddHours(-1), Guid.NewGuid(), 0); break;
            case "negative dose": record.Hp10DoseIn = -0.1; break;
            case "received before the last stored record": record.ReceivedTime = stored.ReceivedTime.AddMinutes(-1); break;
            // Modifies the stored record instead of the new one.
            case "sender changed": stored.SentOutById = Guid.NewGuid(); break;
        }
        // For the sender case the new record is left out, so the modified stored record is the
        // only change the validator sees.
        if (change != "sender changed")
            db.PassbookRecords.Add(record);

        var validate = () => new PassbookRecordValidator().Validate(db, new DbValidationRequest(db.ChangeTracker.Entries().ToArray()));

        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }

    [Fact]
    public void The_passbook_record_index_filtered_by_a_facility_lists_the_records_of_that_facilitys_workers_only()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        // Two facilities with one worker each; the filter on north must return only the north
        // worker's passbook.
        var (north, south) = (Guid.NewGuid(), Guid.NewGuid());
        var ann = new User { ID = Guid.NewGuid(), FirstName = "Ann", LastName = "Lee", FacilityId = north };
        var bob = new User { ID = Guid.NewGuid(), FirstName = "Bob", LastName = "Ray", FacilityId = south };
        db.Users.AddRange(ann, bob);
        db.PassbookRecords.AddRange(Passbook(ann.ID, DateTimeOffset.UtcNow.AddDays(-2)), Passbook(bob.ID, DateTimeOffset.UtcNow.AddDays(-1)));
        db.SaveChanges();

        // The predicate from GetExpression runs as an EF Core query against SQLite here, so the
        // filter must also be translatable to SQL.
        var listed = db.PassbookRecords.Where(new PassbookRecordIndexFilter { FacilityId = north }.GetExpression()).Select(m => m.UserId).ToArray();

        Assert.Equal([ann.ID], listed);
    }
}
