/*
 * Produces one customer per entry in the customer data set, each Faker rule reading the entry at
 * the item's index so that all fields of a customer come from one record.
 */
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;
using QualaNor.Seeding.Extensions;

namespace QualaNor.Seeding.SeedProviders;

public class CustomerSeedProvider : ScopeSeedProvider<Customer>
{
	private static IReadOnlyList<CustomerSeedData> CustomerData => CustomerDataSet.All;
	
	public override int GenerateCount => CustomerData.Count;

	protected override Faker<Customer> CreateFaker()
		=> base.CreateFaker()
			.RuleFor(customer => customer.Name, (faker, _) => faker.Customers()[faker.IndexFaker].Name)
			.RuleFor(customer => customer.ContactName, (faker, _) => faker.Customers()[faker.IndexFaker].ContactName)
			.RuleFor(customer => customer.EmailAddress, (faker, _) => faker.Customers()[faker.IndexFaker].EmailAddress)
			.RuleFor(customer => customer.Telephone, (faker, _) => faker.Customers()[faker.IndexFaker].Telephone)
			.RuleFor(customer => customer.Address, (faker, _) =>
			{
				// The address copies the record's street, city, state and zip code but takes its
				// ID from the Faker's random generator.
				CustomerSeedData customerData = faker.Customers()[faker.IndexFaker];
				return new Address
				{
					ID = faker.Random.Guid(),
					Street = customerData.Street,
					City = customerData.City,
					State = customerData.State,
					ZipCode = customerData.ZipCode
				};
			});
}
