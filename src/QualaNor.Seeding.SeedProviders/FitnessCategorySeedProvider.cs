/*
 * Produces FitnessCategory seed records, one per row of FitnessCategoryDataSet.All, by copying
 * Code, Description and the two flags from the row that faker.FitnessCategories() returns at the
 * faker's IndexFaker position.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;

namespace QualaNor.Seeding.SeedProviders;

public class FitnessCategorySeedProvider : DbEntitySeedProvider<FitnessCategory>
{
    /// <summary>
    /// Tying the count to the data set keeps IndexFaker within the rows that the rules read.
    /// </summary>
    public override int GenerateCount => FitnessCategoryData.Count;

    protected override Faker<FitnessCategory> CreateFaker()
    {
        // Each property rule looks up the same row independently, so all four values for one
        // entity come from the position given by IndexFaker.
        return base.CreateFaker()
            .RuleFor(category => category.Code, (faker, _) =>
                faker.FitnessCategories()[faker.IndexFaker].Code)
            .RuleFor(category => category.Description, (faker, _) =>
                faker.FitnessCategories()[faker.IndexFaker].Description)
            .RuleFor(category => category.IsCommentRequired, (faker, _) =>
                faker.FitnessCategories()[faker.IndexFaker].IsCommentRequired)
            .RuleFor(category => category.IsRcaAccessBlocked, (faker, _) =>
                faker.FitnessCategories()[faker.IndexFaker].IsRcaAccessBlocked);
    }

    private static IReadOnlyList<FitnessCategorySeedData> FitnessCategoryData => FitnessCategoryDataSet.All;
}
