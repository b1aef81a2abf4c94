/*
 * Supplies a fixed, in-memory list of ten facility seed entries, plus the positional record that
 * carries each entry's name, owning customer index, contact details and postal address. Every
 * entry sets CustomerIndex to 0, so all ten point at the same customer. The entries come in
 * consecutive pairs that share a city, state and ZIP code, such as the two Caldor Ridge sites in
 * Aster Bay, Maryland, 21241. Each entry has exactly one street line. Nothing here looks up a
 * customer from CustomerIndex or writes anything anywhere.
 */
using System.Collections.Generic;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Exposes the data only through the static All property. The class declares no instance members,
/// so creating an instance gives access to nothing extra.
/// </summary>
public class FacilityDataSet
{
    /// <summary>
    /// The list is built once, when the type is initialized, from a collection expression. Every
    /// read returns that same list in the order written here: All.Count is 10, All[0] is Caldor
    /// Ridge Energy Campus and All[9] is Lakehaven Reach Environmental Monitoring Laboratory. Each
    /// Street value is a one-element string array held by the shared record, so changing its
    /// elements changes what every later reader sees. An added facility for another customer needs
    /// a CustomerIndex equal to that customer's zero-based position.
    /// </summary>
    public static IReadOnlyList<FacilitySeedData> All { get; } =
    [
        new(
            Name: "Caldor Ridge Energy Campus",
            CustomerIndex: 0,
            ContactName: "Site Operations Desk",
            EmailAddress: "caldor.operations@heliosnuclear.example.com",
            Telephone: "+1-410-555-0110",
            Street: ["1 Calder Ridge Parkway"],
            City: "Aster Bay",
            State: "Maryland",
            ZipCode: "21241"),
        new(
            Name: "Caldor Ridge Training and Simulator Center",
            CustomerIndex: 0,
            ContactName: "Training Coordinator",
            EmailAddress: "caldor.training@heliosnuclear.example.com",
            Telephone: "+1-410-555-0111",
            Street: ["25 Simulator Lane"],
            City: "Aster Bay",
            State: "Maryland",
            ZipCode: "21241"),
        new(
            Name: "Silver Run Generating Station",
            CustomerIndex: 0,
            ContactName: "Plant Support Center",
            EmailAddress: "silverrun.support@heliosnuclear.example.com",
            Telephone: "+1-570-555-0120",
            Street: ["200 Turbine Hall Road"],
            City: "North Briar",
            State: "Pennsylvania",
            ZipCode: "18861"),
        new(
            Name: "Silver Run Dry Storage Complex",
            CustomerIndex: 0,
            ContactName: "Spent Fuel Services Desk",
            EmailAddress: "silverrun.storage@heliosnuclear.example.com",
            Telephone: "+1-570-555-0121",
            Street: ["240 Fuel Handling Road"],
            City: "North Briar",
            State: "Pennsylvania",
            ZipCode: "18861"),
        new(
            Name: "Palison Point Nuclear Station",
            CustomerIndex: 0,
            ContactName: "Outage Coordination Office",
            EmailAddress: "palison.outage@heliosnuclear.example.com",
            Telephone: "+1-269-555-0130",
            Street: ["500 Containment Drive"],
            City: "Harbor Bend",
            State: "Michigan",
            ZipCode: "49118"),
        new(
            Name: "Palison Point Chemistry and Radwaste Lab",
            CustomerIndex: 0,
            ContactName: "Chemistry Programs Office",
            EmailAddress: "palison.chemistry@heliosnuclear.example.com",
            Telephone: "+1-269-555-0131",
            Street: ["550 Radwaste Access Road"],
            City: "Harbor Bend",
            State: "Michigan",
            ZipCode: "49118"),
        new(
            Name: "Mesa Verdeen Fuel Services Campus",
            CustomerIndex: 0,
            ContactName: "Fuel Cycle Programs Desk",
            EmailAddress: "mesaverdeen.fuel@heliosnuclear.example.com",
            Telephone: "+1-505-555-0140",
            Street: ["800 Conversion Avenue"],
            City: "Red Mesa",
            State: "New Mexico",
            ZipCode: "87173"),
        new(
            Name: "Mesa Verdeen Materials Control Facility",
            CustomerIndex: 0,
            ContactName: "Materials Accountability Office",
            EmailAddress: "mesaverdeen.materials@heliosnuclear.example.com",
            Telephone: "+1-505-555-0141",
            Street: ["820 Safeguards Boulevard"],
            City: "Red Mesa",
            State: "New Mexico",
            ZipCode: "87173"),
        new(
            Name: "Lakehaven Reach Waste Processing Center",
            CustomerIndex: 0,
            ContactName: "Waste Operations Desk",
            EmailAddress: "lakehavenreach.waste@heliosnuclear.example.com",
            Telephone: "+1-803-555-0150",
            Street: ["900 Vitrification Road"],
            City: "Stonefield",
            State: "South Carolina",
            ZipCode: "29888"),
        new(
            Name: "Lakehaven Reach Environmental Monitoring Laboratory",
            CustomerIndex: 0,
            ContactName: "Environmental Monitoring Office",
            EmailAddress: "lakehavenreach.environmental@heliosnuclear.example.com",
            Telephone: "+1-803-555-0151",
            Street: ["920 Dosimetry Court"],
            City: "Stonefield",
            State: "South Carolina",
            ZipCode: "29888")
    ];
}

/// <summary>
/// Represents the facility seed model.
/// </summary>
/// <param name="Name">The facility name.</param>
/// <param name="CustomerIndex">The zero-based index of the customer the facility belongs to.</param>
/// <param name="ContactName">The facility contact name.</param>
/// <param name="EmailAddress">The facility contact email address.</param>
/// <param name="Telephone">The facility contact telephone number.</param>
/// <param name="Street">The facility street lines.</param>
/// <param name="City">The facility city.</param>
/// <param name="State">The facility state or province.</param>
/// <param name="ZipCode">The facility postal code.</param>
public sealed record FacilitySeedData(
    string Name,
    int CustomerIndex,
    string ContactName,
    string EmailAddress,
    string Telephone,
    string[] Street,
    string City,
    string State,
    string ZipCode);
