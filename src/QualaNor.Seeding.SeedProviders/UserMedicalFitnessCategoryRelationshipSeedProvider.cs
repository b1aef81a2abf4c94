using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic occupational-health relationship rows for seeded medical examinations.
/// Each medical is paired with two fitness categories using a cyclic assignment pattern.
/// Configured to seed exactly 2 relationships per medical.
/// </summary>
public class UserMedicalFitnessCategoryRelationshipSeedProvider :
    DbEntitySeedProvider<UserMedicalFitnessCategoryRelationship>
{
    private readonly IDbEntitySeedProvider<UserMedical> userMedicalSeedProvider;
    private readonly IDbEntitySeedProvider<FitnessCategory> fitnessCategorySeedProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserMedicalFitnessCategoryRelationshipSeedProvider"/> class.
    /// </summary>
    /// <param name="userMedicalSeedProvider">Provider for seeded occupational medical records.</param>
    /// <param name="fitnessCategorySeedProvider">Provider for seeded fitness categories.</param>
    public UserMedicalFitnessCategoryRelationshipSeedProvider(
        IDbEntitySeedProvider<UserMedical> userMedicalSeedProvider,
        IDbEntitySeedProvider<FitnessCategory> fitnessCategorySeedProvider)
    {
        this.userMedicalSeedProvider = userMedicalSeedProvider;
        this.fitnessCategorySeedProvider = fitnessCategorySeedProvider;
    }

    /// <inheritdoc />
    /// <remarks>
    /// Configures the generator to seed exactly 2 occupational relationships for every medical.
    /// </remarks>
    public override int GenerateCount =>
        userMedicalSeedProvider.Generate().Count() * 2;

    /// <summary>
    /// Generates occupational relationship records, pairing each medical with two distinct fitness categories.
    /// </summary>
    /// <returns>A sequence of generated occupational relationship records.</returns>
    public override IEnumerable<UserMedicalFitnessCategoryRelationship> Generate()
    {
        var medicals = userMedicalSeedProvider.Generate().ToList();
        var categories = fitnessCategorySeedProvider.Generate().ToList();

        // The faker is asked for GenerateCount rows, which calls the medical provider again. This
        // relies on that provider returning the same medicals in the same order on every call.
        var relationships = CreateFaker().Generate(GenerateCount);

        for (var i = 0; i < medicals.Count; i++)
        {
            var medical = medicals[i];
            // The first category alternates between index 0 and index 1: even medicals get 0, odd
            // medicals get 1.
            var categoryA = categories[i % 2];
            // Every medical gets the category at index 2 as its second row. So at least three
            // fitness categories must be seeded, or this throws.
            var categoryB = categories[2];

            // Medical i owns rows 2i and 2i+1. For example, medical 3 fills rows 6 and 7.
            var firstRelationship = relationships[i * 2];
            firstRelationship.UserMedicalId = medical.ID;
            firstRelationship.FitnessCategoryId = categoryA.ID;
            // The remark is only filled where the category asks for a comment. Otherwise it stays
            // null.
            firstRelationship.Remark = categoryA.IsCommentRequired
                ? $"Occupational health note for {medical.UserId:N}"
                : null;

            var secondRelationship = relationships[(i * 2) + 1];
            secondRelationship.UserMedicalId = medical.ID;
            secondRelationship.FitnessCategoryId = categoryB.ID;
            secondRelationship.Remark = $"Enhanced dose review required for classified worker medical {i + 1:D2}.";
        }

        return relationships;
    }
}
