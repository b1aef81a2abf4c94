/*
 * Produces Facility seed records, one per row of FacilityDataSet.All. Each rule reads the row at
 * the faker's IndexFaker position from the list returned by faker.Facilities(). Each facility is
 * linked to a customer generated by the injected customer provider. The customer list is built
 * once each time CreateFaker runs, before any rule executes.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

public class FacilitySeedProvider : ScopeSeedProvider<Facility>
{
    private readonly IDbEntitySeedProvider<Customer> customerSeedProvider;

    public FacilitySeedProvider(IDbEntitySeedProvider<Customer> customerSeedProvider)
    {
        this.customerSeedProvider = customerSeedProvider;
    }

    /// <summary>
    /// One entity per data-set row, so IndexFaker runs from 0 to Count - 1.
    /// </summary>
    public override int GenerateCount => FacilityData.Count;

    protected override Faker<Facility> CreateFaker()
    {
        // Materialized into a list so the CustomerId rule can index it by position. Every row's
        // CustomerIndex must be below this list's length, or the lookup throws.
        var customers = customerSeedProvider.Generate().ToList();

        return base.CreateFaker()
            .RuleFor(f => f.Name, (faker, _) => faker.Facilities()[faker.IndexFaker].Name)
            .RuleFor(f => f.ContactName, (faker, _) => faker.Facilities()[faker.IndexFaker].ContactName)
            .RuleFor(f => f.EmailAddress, (faker, _) => faker.Facilities()[faker.IndexFaker].EmailAddress)
            .RuleFor(f => f.Telephone, (faker, _) => faker.Facilities()[faker.IndexFaker].Telephone)
            .RuleFor(f => f.Address, (faker, _) =>
            {
                var seed = faker.Facilities()[faker.IndexFaker];

                // Only the address ID is random. It comes from the faker's random source, while
                // every other address field is copied from the seed row.
                return new Address
                {
                    ID = faker.Random.Guid(),
                    Street = seed.Street,
                    City = seed.City,
                    State = seed.State,
                    ZipCode = seed.ZipCode
                };
            })
            .RuleFor(f => f.CustomerId, faker =>
            {
                var seed = faker.Facilities()[faker.IndexFaker];

                // The row's CustomerIndex is a position in the generated customer list, so 0 gives
                // the first generated customer's ID.
                return customers[seed.CustomerIndex].ID;
            });
    }

    private static IReadOnlyList<FacilitySeedData> FacilityData => FacilityDataSet.All;
}
