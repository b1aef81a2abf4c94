using Bogus;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Seeding.SeedProviders.Abstractions;

/// <summary>
/// Base seed provider for scope entities.
/// <para>
/// Subclasses only need to implement their entity-specific rules. The base class hooks
/// contact details into the Faker: a company name, a person's name, an email derived from
/// that person, a phone number, and an address.
/// </para>
/// </summary>
/// <typeparam name="TScope">Scope entity (extends <see cref="Core.DbModels.Abstract.Scope"/>).</typeparam>
public abstract class ScopeSeedProvider<TScope> : DbEntitySeedProvider<TScope>
        where TScope : Scope
{
    /// <inheritdoc />
    protected override Faker<TScope> CreateFaker()
    {
        // Rule order matters: the email rule reads ContactName from the entity, so ContactName
        // must be set by an earlier rule. Adding or reordering rules shifts the random stream and
        // changes every later value for this type.
        return base.CreateFaker()
               .RuleFor(e => e.Name, faker => faker.Company.CompanyName())
               .RuleFor(e => e.ContactName, faker => faker.Name.FullName()!)
               .RuleFor(e => e.EmailAddress, (faker, entity) => faker.Internet.Email(entity.ContactName))
               .RuleFor(e => e.Telephone, faker => faker.Phone.PhoneNumber())
               .RuleFor(e => e.Address, faker => new Core.DbModels.Address
                                                  {
                                                          ID = faker.Random.Guid(),
                                                          Street = [faker.Address.StreetAddress()],
                                                          City = faker.Address.City(),
                                                          State = faker.Address.State(),
                                                          ZipCode = faker.Address.ZipCode()!
                                                  });
    }
}
