using Bogus;

using QualaNor.SensorTypes;
using QualaNor.Seeding.SeedProviders.DataSets;

namespace QualaNor.Seeding.Extensions;

/// <summary>
/// Provides access to the static data sets used for seeding.
/// </summary>
internal static class FakerDataSetExtensions
{
    /// <param name="faker">The faker instance being extended.</param>
    extension(Faker faker)
    {
        /// <summary>
        /// Returns the static catalog of sample activities.
        /// </summary>
        public ActivityDataSet Activities()
        {
            // A new instance is created on every call, unlike the other members, which return
            // shared static lists.
            return new ActivityDataSet();
        }

        /// <summary>
        /// Returns all seeded system alert levels.
        /// </summary>
        public IReadOnlyList<SystemAlertLevelSeedData> SystemAlertLevels()
        {
            // These members return the data set's own static list rather than a copy, so every
            // caller sees the same instance.
            return SystemAlertLevelDataSet.All;
        }

        /// <summary>
        /// Returns the static catalog of sample customers.
        /// </summary>
        public IReadOnlyList<CustomerSeedData> Customers()
        {
            return CustomerDataSet.All;
        }

        /// <summary>
        /// Returns the static catalog of sample facilities.
        /// </summary>
        public IReadOnlyList<FacilitySeedData> Facilities()
        {
            return FacilityDataSet.All;
        }

        /// <summary>
        /// Returns the static catalog of sample dose limits.
        /// </summary>
        public IReadOnlyList<DoseLimitSeedData> DoseLimits()
        {
            return DoseLimitDataSet.All;
        }

        /// <summary>
        /// Returns the sample qualification types.
        /// </summary>
        public IReadOnlyList<QualificationTypeSeedData> QualificationTypes()
        {
            return QualificationTypeDataSet.All;
        }

        /// <summary>
        /// Returns the sample fitness categories.
        /// </summary>
        public IReadOnlyList<FitnessCategorySeedData> FitnessCategories()
        {
            return FitnessCategoryDataSet.All;
        }
    }
}
