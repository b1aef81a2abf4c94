/*
 * Builds two qualification records for each seeded user, linking each record to a user and a
 * qualification type and back-dating when it was obtained. Generate asks the faker for one flat
 * list sized by GenerateCount, then fills the record at userIndex * 2 + slot for every user and
 * slot. That indexing relies on the user provider returning the same number of users on each call,
 * because GenerateCount calls it again.
 */
using Bogus;

using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic user qualification records for seeded users.
/// </summary>
public class UserQualificationSeedProvider : DbEntitySeedProvider<UserQualification>
{
    private const int QUALIFICATIONS_PER_USER = 2;

    private readonly IDbEntitySeedProvider<User> userSeedProvider;
    private readonly IDbEntitySeedProvider<QualificationType> qualificationTypeSeedProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserQualificationSeedProvider"/> class.
    /// </summary>
    /// <param name="userSeedProvider">Provider for seeded user records.</param>
    /// <param name="qualificationTypeSeedProvider">Provider for seeded qualification type records.</param>
    public UserQualificationSeedProvider(
        IDbEntitySeedProvider<User> userSeedProvider,
        IDbEntitySeedProvider<QualificationType> qualificationTypeSeedProvider)
    {
        this.userSeedProvider = userSeedProvider;
        this.qualificationTypeSeedProvider = qualificationTypeSeedProvider;
    }

    /// <inheritdoc />
    public override int GenerateCount => this.userSeedProvider.Generate().Count() * QUALIFICATIONS_PER_USER;

    /// <summary>
    /// Generates user qualification records for seeded users and qualification types.
    /// </summary>
    /// <returns>A sequence of generated user qualification records.</returns>
    public override IEnumerable<UserQualification> Generate()
    {
        // Captured once so every date in a run is measured from the same instant, though dates
        // still move with the clock between runs.
        var now = DateTimeOffset.UtcNow;
        var users = this.userSeedProvider.Generate().ToList();
        var qualificationTypes = this.qualificationTypeSeedProvider.Generate().ToList();

        var qualifications = this.CreateFaker().Generate(GenerateCount);

        for (var userIndex = 0; userIndex < users.Count; userIndex++)
        {
            var user = users[userIndex];

            for (var qualificationSlot = 0; qualificationSlot < QUALIFICATIONS_PER_USER; qualificationSlot++)
            {
                var qualificationIndex = this.GetQualificationIndex(userIndex, qualificationSlot, qualificationTypes.Count);
                var qualificationType = qualificationTypes[qualificationIndex];
                var qualification = qualifications[(userIndex * QUALIFICATIONS_PER_USER) + qualificationSlot];

                qualification.UserId = user.ID;
                qualification.TypeId = qualificationType.ID;
                qualification.ManualExpiryDate = null;
                qualification.DateQualified = this.GetQualifiedDate(now, qualificationType, userIndex, qualificationSlot);
            }
        }

        return qualifications;
    }

    /// <summary>
    /// Slot 0 cycles through the types by user index, and slot 1 is offset by 7. Both use modulo,
    /// so at least one qualification type is required. Example with 10 types: user 3 gets types 3
    /// and (3 + 7) % 10 = 0.
    /// </summary>
    private int GetQualificationIndex(int userIndex, int slotIndex, int qualificationCount)
    {
        if (slotIndex == 0)
        {
            return userIndex % qualificationCount;
        }

        return (userIndex + 7) % qualificationCount;
    }

    private DateTimeOffset GetQualifiedDate(
        DateTimeOffset now,
        QualificationType qualificationType,
        int userIndex,
        int slotIndex)
    {
        // A type with no expiration period is treated as lasting one year.
        var expirationPeriod = qualificationType.ExpirationPeriod?.ToTimeSpan() ?? TimeSpan.FromDays(365);
        // The modulo binds before the multiply, so the ratio runs from 0.2 to 0.6 in steps of 0.1.
        // Example: user 4, slot 1 gives (4 + 3) % 5 = 2 and a ratio of 0.4, so with the one-year
        // default the date falls 146 days before now.
        var elapsedPeriodRatio = 0.2 + ((userIndex + (slotIndex * 3)) % 5 * 0.1);
        var elapsedFraction = (long)(expirationPeriod.Ticks * elapsedPeriodRatio);

        return now - TimeSpan.FromTicks(elapsedFraction);
    }
}
