using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic occupational medical records for seeded radiation workers.
/// </summary>
public class UserMedicalSeedProvider : DbEntitySeedProvider<UserMedical>
{
    private static readonly DateOnly ExaminationReferenceDate = new(2025, 1, 15);

    private readonly IDbEntitySeedProvider<User> userSeedProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserMedicalSeedProvider"/> class.
    /// </summary>
    /// <param name="userSeedProvider">Provider for seeded user records.</param>
    public UserMedicalSeedProvider(IDbEntitySeedProvider<User> userSeedProvider)
    {
        this.userSeedProvider = userSeedProvider;
    }

    /// <inheritdoc />
    /// <remarks>
    /// Generates medical records for every classified user to model occupational radiation examinations.
    /// </remarks>
    public override int GenerateCount =>
        this.userSeedProvider.Generate().Count(user => user.IsClassified);

    /// <summary>
    /// Generates occupational medical records for seeded classified users.
    /// </summary>
    /// <returns>A sequence of generated occupational medical records.</returns>
    public override IEnumerable<UserMedical> Generate()
    {
        // The same IsClassified filter is used in GenerateCount, so the faker count matches this
        // list as long as the user provider is repeatable.
        var classifiedUsers = this.userSeedProvider.Generate().Where(user => user.IsClassified).ToList();

        var medicals = this.CreateFaker().Generate(GenerateCount);

        for (var i = 0; i < classifiedUsers.Count; i++)
        {
            var user = classifiedUsers[i];
            var medical = medicals[i];
            // Examinations step back one week per user from the reference date. For example, i = 3
            // gives 21 days earlier, 25 Dec 2024.
            var examinationDate = ExaminationReferenceDate.AddDays(-(i * 7));

            medical.UserId = user.ID;
            // Indices 0, 3, 6, … are periodic exams and the rest are pre-employment.
            medical.ExamType = i % 3 == 0 ? MedicalExamType.Annual : MedicalExamType.PreEmployment;
            medical.Comment = $"Radiation worker occupational medical review {i + 1:D2}";
            medical.ExaminationDate = examinationDate;
            // Deemed date equals the examination date, and expiry is exactly one year later.
            medical.DeemedDate = examinationDate;
            medical.ExaminationExpiryDate = examinationDate.AddYears(1);
        }

        return medicals;
    }
}
