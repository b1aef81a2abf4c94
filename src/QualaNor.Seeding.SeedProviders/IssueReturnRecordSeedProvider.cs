using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Issues each seeded sensor to a seeded user once; every second record is also returned.
/// </summary>
public class IssueReturnRecordSeedProvider(
    IDbEntitySeedProvider<User> userSeedProvider,
    IDbEntitySeedProvider<Sensor> sensorSeedProvider)
    : DbEntitySeedProvider<IssueReturnRecord>
{
    /// <summary>
    /// Fixed so that every run gives the same dates. Record n is issued n days after this time.
    /// </summary>
    private static readonly DateTimeOffset IssuedReferenceTime = new(2024, 3, 4, 8, 0, 0, TimeSpan.Zero);

    public override int GenerateCount => sensorSeedProvider.Generate().Count();

    public override IEnumerable<IssueReturnRecord> Generate()
    {
        var userIds = userSeedProvider.Generate().Select(user => user.ID).ToList();
        var sensorIds = sensorSeedProvider.Generate().Select(sensor => sensor.ID).ToList();
        var records = CreateFaker().Generate(sensorIds.Count);

        for (var index = 0; index < records.Count; index++)
        {
            var record = records[index];
            var isReturned = index % 2 == 1;

            record.Type = IssueReturnRecordType.Electronic;
            record.AssetId = sensorIds[index];
            // Users are reused in turn: with 3 users, record 3 goes back to user 0. With no users,
            // the modulo throws DivideByZeroException.
            record.UserId = userIds[index % userIds.Count];
            record.DateIssued = IssuedReferenceTime.AddDays(index);
            // Odd indexes are returned 8 hours after issue; even indexes stay out with no return
            // date.
            record.DateReturned = isReturned ? record.DateIssued.Value.AddHours(8) : null;
            record.IsReturned = isReturned;
        }

        return records;
    }
}
