/*
 * Produces a configurable number of users whose faked fields are shaped by the faker's running
 * index. Emails carry the index as a suffix, user numbers embed it zero-padded to six digits, and
 * every sixth index gets a classification date. The medical and qualification providers in this
 * document read these users.
 */
using Bogus;
using Bogus.DataSets;

using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Options;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic application users with predictable email and phone numbers.
/// </summary>
public class UserSeedProvider : DbEntitySeedProvider<User>
{
    private const int ClassifiedWorkerFrequency = 6;

    private static readonly DateTimeOffset ClassifiedReferenceDate = new(2023, 01, 02, 8, 0, 0, TimeSpan.Zero);

    private readonly int generateCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserSeedProvider"/> class.
    /// </summary>
    /// <param name="options">Optional configuration used to override the number of users generated.</param>
    public UserSeedProvider(SeedProviderOptions? options = null)
    {
        // Without options the count falls back to 100, the same value the options class defaults
        // to.
        this.generateCount = options?.GenerateCount ?? 100;
    }

    /// <inheritdoc />
    public override int GenerateCount => this.generateCount;

    /// <inheritdoc />
    protected override Faker<User> CreateFaker() =>
        base.CreateFaker()
            .RuleFor(u => u.FirstName, f => f.Name.FirstName())
            .RuleFor(u => u.LastName, f => f.Name.LastName())
            .RuleFor(u => u.EmailAddress, (f, u) => f.Internet.Email(u.FirstName, u.LastName, uniqueSuffix: $"{f.IndexFaker}"))
            .RuleFor(u => u.CellPhoneNumber, f => f.Phone.PhoneNumber("##### ######"))
            .RuleFor(u => u.DoB, f => f.Date.Between(DateTime.UtcNow.AddYears(-60), DateTime.UtcNow.AddYears(-18)))
            .RuleFor(u => u.UserNumber, (f, u) => $"USER-{f.IndexFaker:D6}")
            .RuleFor(u => u.RoleId, _ => new Guid("F8480B0B-CA29-4C2F-9FD1-A5F7BADB38DA"))
            .RuleFor(u => u.DateClassified, (f, _) => IsClassifiedWorker(f.IndexFaker)
                ? ClassifiedReferenceDate.AddDays(f.IndexFaker)
                : null)
            .RuleFor(u => u.DateDeclassified, _ => null);

    /// <summary>
    /// Index 0 counts as classified, so 100 users (indices 0 to 99) yield 17 classified ones: 0, 6,
    /// …, 96.
    /// </summary>
    private static bool IsClassifiedWorker(int userIndex)
    {
        return userIndex % ClassifiedWorkerFrequency == 0;
    }
}
