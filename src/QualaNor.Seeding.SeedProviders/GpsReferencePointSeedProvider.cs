/*
 * Builds GPS reference points by pairing every facility from the injected facility provider with
 * every fixed point definition. Each point's location is a per-facility origin plus the
 * definition's degree offsets. Its ID is hashed from the facility ID and the definition code.
 * Generation does not use a Bogus faker.
 */
using System.Security.Cryptography;
using System.Text;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Seeding.SeedProviders;

public class GpsReferencePointSeedProvider : DbEntitySeedProvider<GpsReferencePoint>
{
    private readonly Facility[] facilities;

    public GpsReferencePointSeedProvider(IDbEntitySeedProvider<Facility> facilitySeedProvider)
    {
        // Facilities are generated once here, and both GenerateCount and Generate use this same
        // array.
        facilities = facilitySeedProvider.Generate().ToArray();
    }

    /// <summary>
    /// For example, 3 facilities × 21 definitions gives 63 points.
    /// </summary>
    public override int GenerateCount => facilities.Length * PointDefinitions.Length;

    /// <summary>
    /// Lazily yields all definitions for the first facility, then for the next, in array order.
    /// </summary>
    public override IEnumerable<GpsReferencePoint> Generate()
    {
        for (var facilityIndex = 0; facilityIndex < facilities.Length; facilityIndex++)
        {
            var facility = facilities[facilityIndex];
            var origin = GetSiteOrigin(facilityIndex);

            foreach (var definition in PointDefinitions)
            {
                yield return new GpsReferencePoint
                {
                    ID = CreateDeterministicId(facility.ID, definition.Code),
                    Name = definition.Name,
                    Location = new GpsLocation(
                        origin.Latitude + definition.LatitudeOffset,
                        origin.Longitude + definition.LongitudeOffset),
                    DomainId = facility.DomainId,
                    CustomerId = facility.CustomerId,
                    FacilityId = facility.ID
                };
            }
        }
    }

    /// <summary>
    /// Integer division gives two consecutive facilities the same origin. Indexes 0 and 1 get
    /// (39.2, -76.55), and indexes 2 and 3 get (40.05, -77.27).
    /// </summary>
    private static GpsLocation GetSiteOrigin(int facilityIndex)
    {
        var ring = facilityIndex / 2;

        return new GpsLocation(39.2 + ring * 0.85, -76.55 - ring * 0.72);
    }

    private static Guid CreateDeterministicId(Guid facilityId, string code)
    {
        // The seed string includes the class name, the facility GUID in hyphenated form and the
        // point code. The same facility and code therefore always produce the same ID, and a
        // different facility ID changes every point ID.
        var seed = $"{nameof(GpsReferencePointSeedProvider)}|{facilityId:D}|{code}";
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(seed));

        // SHA-256 yields 32 bytes, and only the first 16 fill the Guid.
        return new Guid(hash.AsSpan(0, 16));
    }

    /// <summary>
    /// Offsets are added directly to the origin's latitude and longitude. For example,
    /// ONE-MILE-NORTH at ring 0 sits at (39.2145, -76.55).
    /// </summary>
    private static readonly GpsReferencePointSeedDefinition[] PointDefinitions =
    [
        new("ONE-MILE-NORTH", "1 Mile Survey Point - North", 0.0145, 0),
        new("ONE-MILE-EAST", "1 Mile Survey Point - East", 0, 0.0185),
        new("ONE-MILE-SOUTH", "1 Mile Survey Point - South", -0.0145, 0),
        new("ONE-MILE-WEST", "1 Mile Survey Point - West", 0, -0.0185),
        new("FIVE-MILE-NORTH", "5 Mile Survey Point - North", 0.0725, 0),
        new("FIVE-MILE-EAST", "5 Mile Survey Point - East", 0, 0.0925),
        new("TEN-MILE-NORTH", "10 Mile Emergency Planning Zone - North", 0.145, 0),
        new("TEN-MILE-SOUTH", "10 Mile Emergency Planning Zone - South", -0.145, 0),
        new("TEN-MILE-EAST", "10 Mile Emergency Planning Zone - East", 0, 0.185),
        new("TEN-MILE-WEST", "10 Mile Emergency Planning Zone - West", 0, -0.185),
        new("TWENTY-FIVE-MILE-NORTH", "25 Mile Emergency Response Survey Point - North", 0.3625, 0),
        new("TWENTY-FIVE-MILE-SOUTH", "25 Mile Emergency Response Survey Point - South", -0.3625, 0),
        new("FIFTY-MILE-NORTH", "50 Mile Boundary - North", 0.725, 0),
        new("FIFTY-MILE-EAST", "50 Mile Boundary - East", 0, 0.925),
        new("FIFTY-MILE-SOUTH", "50 Mile Boundary - South", -0.725, 0),
        new("FIFTY-MILE-WEST", "50 Mile Boundary - West", 0, -0.925),
        new("RECEPTION-CENTER", "Off-Site Reception Center", 0.085, -0.115),
        new("FIELD-STAGING", "Emergency Survey Team Staging Area", -0.115, 0.105),
        new("HOSPITAL", "Regional Hospital Survey Point", 0.235, -0.255),
        new("EVACUATION-CHECKPOINT", "Evacuation Route Survey Checkpoint", -0.255, -0.175),
        new("PLUME-PATHWAY", "Prevailing Wind Plume Pathway Survey Point", 0.405, 0.265)
    ];

    /// <summary>
    /// Code feeds the deterministic ID, and Name is copied to the entity unchanged.
    /// </summary>
    private sealed record GpsReferencePointSeedDefinition(
        string Code,
        string Name,
        double LatitudeOffset,
        double LongitudeOffset);
}
