/*
 * Builds one passbook record per classified user, then overwrites the faker's values with fixed
 * ones: a book number derived from the user number, receive times three days apart, and rising
 * doses. The first two non-classified users alternate as receiver and sender, and each odd-index
 * record is marked as sent out fourteen days after receipt.
 */
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

public class PassbookRecordSeedProvider(IDbEntitySeedProvider<User> userSeedProvider)
  : DbEntitySeedProvider<PassbookRecord>
{
  private static readonly DateTimeOffset ReceivedReferenceTime =
    new(2024, 2, 5, 9, 0, 0, TimeSpan.Zero);

  /// <summary>
  /// Computed from a separate call to the user provider, so it matches the list in Generate only if
  /// that provider yields the same users on every call.
  /// </summary>
  public override int GenerateCount =>
    userSeedProvider.Generate().Count(user => user.IsClassified);

  public override IEnumerable<PassbookRecord> Generate()
  {
    var users = userSeedProvider.Generate().ToList();
    var classifiedUsers = users.Where(user => user.IsClassified).ToList();
    var operationalUsersForExchange = users
      .Where(user => !user.IsClassified)
      .Take(2)
      .ToList();
    var passbookRecords = CreateFaker().Generate(GenerateCount);

    for (var index = 0; index < classifiedUsers.Count; index++)
    {
      var user = classifiedUsers[index];
      var passbookRecord = passbookRecords[index];
      // With only one non-classified user, that user is both receiver and sender.
      var receivingUser = operationalUsersForExchange[index % operationalUsersForExchange.Count];
      var sendingUser = operationalUsersForExchange[(index + 1) % operationalUsersForExchange.Count];
      // Example for index 3: received 9 days after the reference time and sent out 14 days later,
      // with Hp10 in of 0.25 + 0.45 = 0.70 and Hp10 out of 1.05.
      var receivedTime = ReceivedReferenceTime.AddDays(index * 3);
      var hasSentOut = index % 2 == 1;

      passbookRecord.BookNo = $"PB-{user.UserNumber[5..]}";
      passbookRecord.Type = PassbookRecordType.Passbook;
      passbookRecord.UserId = user.ID;
      passbookRecord.ReceivedTime = receivedTime;
      passbookRecord.Hp10DoseIn = 0.25 + (index * 0.15);
      passbookRecord.ReceivedById = receivingUser.ID;
      passbookRecord.SentOutTime = hasSentOut ? receivedTime.AddDays(14) : null;
      passbookRecord.Hp10DoseOut = hasSentOut ? passbookRecord.Hp10DoseIn + 0.35 : null;
      passbookRecord.SentOutById = hasSentOut ? sendingUser.ID : null;
    }

    return passbookRecords;
  }
}
