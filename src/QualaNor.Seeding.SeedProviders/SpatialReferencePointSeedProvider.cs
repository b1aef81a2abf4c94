/*
 * Seeds a fixed set of twelve named reference points with X, Y and Z coordinates for every
 * facility, copying each facility's ID, DomainId and CustomerId onto its points. Facilities come
 * from the facility seed provider at construction, and Generate yields points lazily, facility by
 * facility. IDs are derived from the facility ID and point code, so rerunning the seed reproduces
 * them.
 */
using System.Security.Cryptography;
using System.Text;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

public class SpatialReferencePointSeedProvider : DbEntitySeedProvider<SpatialReferencePoint>
{
  private readonly Facility[] facilities;

  /// <summary>
  /// Codes feed the ID hash, so each must be unique here, or two points of one facility would share
  /// an ID.
  /// </summary>
  private static readonly SpatialReferencePointSeedDefinition[] PointDefinitions =
  [
    new("CONTAINMENT-NORTH", "Reactor Building - Containment Access", 0, 0, 12),
    new("CONTAINMENT-SOUTH", "Reactor Building - Auxiliary Access", 0, 42, 8),
    new("CONTROL-ROOM", "Control Room", -35, 18, 10),
    new("TURBINE-NORTH", "Turbine Hall - North", 85, 20, 4),
    new("TURBINE-SOUTH", "Turbine Hall - South", 85, -28, 4),
    new("SPENT-FUEL", "Spent Fuel Pool", -58, -38, 7),
    new("FUEL-HANDLING", "Fuel Handling Building", -18, 68, 6),
    new("RADWASTE", "Radwaste Processing Area", 118, -62, 3),
    new("COOLING-PUMP", "Primary Cooling Pump Bay", 42, 72, -2),
    new("DIESEL", "Emergency Diesel Generator Room", -96, 54, 2),
    new("PROTECTED-GATE", "Protected Area Main Gate", 154, 8, 0),
    new("RAD-PROTECTION", "Radiation Protection Office", 24, -92, 3),
  ];

  public SpatialReferencePointSeedProvider(IDbEntitySeedProvider<Facility> facilitySeedProvider)
  {
    // Fixed once as an array so GenerateCount and Generate work from the same facility list.
    this.facilities = facilitySeedProvider.Generate().ToArray();
  }

  public override int GenerateCount => this.facilities.Length * PointDefinitions.Length;

  public override IEnumerable<SpatialReferencePoint> Generate()
  {
    foreach (var facility in this.facilities)
    {
      foreach (var definition in PointDefinitions)
      {
        yield return new SpatialReferencePoint
        {
          ID = CreateDeterministicId(facility.ID, definition.Code),
          Name = definition.Name,
          X = definition.X,
          Y = definition.Y,
          Z = definition.Z,
          DomainId = facility.DomainId,
          CustomerId = facility.CustomerId,
          FacilityId = facility.ID,
        };
      }
    }
  }

  private static Guid CreateDeterministicId(Guid facilityId, string code)
  {
    var input = $"{nameof(SpatialReferencePointSeedProvider)}|{facilityId:D}|{code}";
    var hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
    // The first 16 of the 32 SHA-256 bytes fill the Guid, as in the sensor settings provider.
    return new Guid(hash.AsSpan(0, 16));
  }

  private sealed record SpatialReferencePointSeedDefinition(string Code, string Name, double X, double Y, double Z);
}
