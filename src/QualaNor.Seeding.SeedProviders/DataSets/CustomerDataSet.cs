/*
 * Supplies fixed customer records for seeding through a static list built once from positional
 * CustomerSeedData records.
 */
namespace QualaNor.Seeding.SeedProviders.DataSets;

public class CustomerDataSet
{
    /// <summary>
    /// Holds one customer, built once when the type is first used.
    /// </summary>
    public static IReadOnlyList<CustomerSeedData> All { get; } =
    [
        new CustomerSeedData(
            Name: "Helios Nuclear Operating Company",
            ContactName: "Fleet Operations Support Desk",
            EmailAddress: "fleet.support@heliosnuclear.example.com",
            Telephone: "+1-410-555-0100",
            Street: ["100 Reactor Way"],
            City: "Baltimore",
            State: "Maryland",
            ZipCode: "21202")
    ];
}

/// <summary>
/// Street is an array, so record equality compares it by reference.
/// </summary>
public sealed record CustomerSeedData(
    string Name,
    string ContactName,
    string EmailAddress,
    string Telephone,
    string[] Street,
    string City,
    string State,
    string ZipCode);
