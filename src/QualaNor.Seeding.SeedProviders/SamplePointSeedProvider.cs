/*
 * Seeds one sample point per selected GPS and spatial reference point, all attributed to the
 * vehicle sensor named "VAN1" and to the user with the lowest ID. The constructor resolves the
 * vehicle, the user and the reference points at the vehicle's facility. GetSelectedGpsPoints and
 * GetSelectedSpatialPoints pick up to three points of each kind, preferring the names in the
 * static arrays. Generate yields GPS samples first, then spatial ones, with a counter shared by
 * both loops that spaces timestamps a day apart and marks every third sample as faulted.
 * GenerateCount uses the same null check and selection, so it matches what Generate yields.
 */
using System.Security.Cryptography;
using System.Text;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.SensorTypes.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Seeds survey sample points taken by the demo vehicle at selected reference points.
/// <see cref="SamplePoint.ReferencePointId"/> and <see cref="SamplePoint.SensorId"/>
/// are resolved from the generated dependencies.
/// </summary>
public class SamplePointSeedProvider : DbEntitySeedProvider<SamplePoint>
{
    /// <summary>
    /// Fixed anchor for sample timestamps; the sample at position n, counting from 0, is stamped n
    /// days after it.
    /// </summary>
    private static readonly DateTimeOffset SampleReferenceDate = new(2026, 3, 10, 9, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// Null when no "VAN1" vehicle exists; Generate and GenerateCount then produce nothing.
    /// </summary>
    private readonly EpVehicleSensor? vehicle;
    private readonly User? user;
    private readonly GpsReferencePoint[] gpsReferencePoints;
    private readonly SpatialReferencePoint[] spatialReferencePoints;

    /// <summary>
    /// Names tried first when selecting GPS points; the array length also caps how many GPS points
    /// are selected.
    /// </summary>
    private static readonly string[] GpsReferencePointNames =
    [
        "50 Mile Boundary - North",
        "Off-Site Reception Center",
        "Emergency Survey Team Staging Area"
    ];

    /// <summary>
    /// Names tried first when selecting spatial points; the array length also caps how many spatial
    /// points are selected.
    /// </summary>
    private static readonly string[] SpatialReferencePointNames =
    [
        "Reactor Building - Containment Access",
        "Turbine Hall - North",
        "Radiation Protection Office"
    ];

    public SamplePointSeedProvider(
        IDbEntitySeedProvider<Sensor> sensorSeedProvider,
        IDbEntitySeedProvider<User> userSeedProvider,
        IDbEntitySeedProvider<GpsReferencePoint> gpsReferencePointSeedProvider,
        IDbEntitySeedProvider<SpatialReferencePoint> spatialReferencePointSeedProvider)
    {
        ArgumentNullException.ThrowIfNull(sensorSeedProvider);
        ArgumentNullException.ThrowIfNull(userSeedProvider);
        ArgumentNullException.ThrowIfNull(gpsReferencePointSeedProvider);
        ArgumentNullException.ThrowIfNull(spatialReferencePointSeedProvider);

        // SingleOrDefault throws if more than one vehicle sensor has this name and gives null if
        // none does.
        vehicle = sensorSeedProvider.Generate().OfType<EpVehicleSensor>().SingleOrDefault(sensor => sensor.Name == "VAN1");
        // Taking the lowest ID picks the same user on every run.
        user = userSeedProvider.Generate().OrderBy(static seedUser => seedUser.ID).FirstOrDefault();

        // When the vehicle or its FacilityId is null, facilityId has no value and reference points
        // from every facility are kept.
        var facilityId = vehicle?.FacilityId;
        gpsReferencePoints = gpsReferencePointSeedProvider.Generate()
            .Where(referencePoint => !facilityId.HasValue || referencePoint.FacilityId == facilityId)
            .OrderBy(static referencePoint => referencePoint.ID)
            .ToArray();

        spatialReferencePoints = spatialReferencePointSeedProvider.Generate()
            .Where(referencePoint => !facilityId.HasValue || referencePoint.FacilityId == facilityId)
            .OrderBy(static referencePoint => referencePoint.ID)
            .ToArray();
    }

    /// <inheritdoc />
    public override int GenerateCount => vehicle is null || user is null
        ? 0
        : GetSelectedGpsPoints().Length + GetSelectedSpatialPoints().Length;

    /// <inheritdoc />
    public override IEnumerable<SamplePoint> Generate()
    {
        if (vehicle is null || user is null)
        {
            yield break;
        }

        // Shared by both loops, so spatial samples continue the day offsets and fault pattern
        // after the GPS ones.
        var sampleIndex = 0;

        foreach (var referencePoint in GetSelectedGpsPoints())
        {
            // The Timestamp initializer increments sampleIndex, and initializers run in order, so
            // Timestamp uses the old value while Status and Location use the new one: the first
            // sample is stamped at the anchor, gets index 1, is Completed and is offset once; the
            // third gets index 3 and is Faulted.
            yield return new GpsSamplePoint
            {
                ID = CreateDeterministicId($"GPS|{referencePoint.ID:D}"),
                DomainId = vehicle.DomainId,
                CustomerId = vehicle.CustomerId,
                FacilityId = vehicle.FacilityId,
                UserId = user.ID,
                Timestamp = SampleReferenceDate.AddDays(sampleIndex++),
                ReferencePointId = referencePoint.ID,
                SensorId = vehicle.ID,
                Status = sampleIndex % 3 == 0 ? SamplePointStatus.Faulted : SamplePointStatus.Completed,
                Location = OffsetLocation(referencePoint.Location, sampleIndex)
            };
        }

        foreach (var referencePoint in GetSelectedSpatialPoints())
        {
            // Coordinates shift by the already incremented index; after three GPS samples, the
            // first spatial sample uses index 4, so X gains 1.0, Y loses 0.6 and Z always gains
            // 0.1.
            yield return new SpatialSamplePoint
            {
                ID = CreateDeterministicId($"SPATIAL|{referencePoint.ID:D}"),
                DomainId = vehicle.DomainId,
                CustomerId = vehicle.CustomerId,
                FacilityId = vehicle.FacilityId,
                UserId = user.ID,
                Timestamp = SampleReferenceDate.AddDays(sampleIndex++),
                ReferencePointId = referencePoint.ID,
                SensorId = vehicle.ID,
                Status = sampleIndex % 3 == 0 ? SamplePointStatus.Faulted : SamplePointStatus.Completed,
                X = referencePoint.X + sampleIndex * 0.25,
                Y = referencePoint.Y - sampleIndex * 0.15,
                Z = referencePoint.Z + 0.1
            };
        }
    }

    /// <summary>
    /// Hashes a fixed prefix plus the caller's string and keeps the first 16 bytes, so the same
    /// string always gives the same ID; Generate adds a kind tag, so GPS and spatial samples for
    /// one point ID differ.
    /// </summary>
    public static Guid CreateDeterministicId(string value)
    {
        const string prefix = "SamplePointSeedProvider|";
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(prefix + value));

        return new Guid(hash.AsSpan(0, 16));
    }

    private GpsReferencePoint[] GetSelectedGpsPoints()
    {
        return SelectReferencePoints(gpsReferencePoints, GpsReferencePointNames);
    }

    private SpatialReferencePoint[] GetSelectedSpatialPoints()
    {
        return SelectReferencePoints(spatialReferencePoints, SpatialReferencePointNames);
    }

    private static TReferencePoint[] SelectReferencePoints<TReferencePoint>(IReadOnlyList<TReferencePoint> referencePoints, IReadOnlyList<string> preferredNames)
        where TReferencePoint : ReferencePoint
    {
        // For each preferred name in order, takes the first point whose name matches ignoring
        // case; names with no match are dropped.
        var selected = preferredNames
            .Select(name => referencePoints.FirstOrDefault(referencePoint => string.Equals(referencePoint.Name, name, StringComparison.OrdinalIgnoreCase)))
            .Where(referencePoint => referencePoint is not null)
            .Cast<TReferencePoint>()
            .ToList();

        // Tops up to as many points as there are preferred names with unselected points in ID
        // order; with three names and one match, the two lowest-ID others are added. With fewer
        // points available, fewer are returned.
        selected.AddRange(referencePoints
            .Where(referencePoint => selected.All(selectedPoint => selectedPoint.ID != referencePoint.ID))
            .Take(preferredNames.Count - selected.Count));

        return selected.ToArray();
    }

    private static GpsLocation OffsetLocation(GpsLocation location, int sampleIndex)
    {
        // Moves each sample by 0.0001 per index, raising latitude and lowering longitude.
        return new GpsLocation(location.Latitude + sampleIndex * 0.0001, location.Longitude - sampleIndex * 0.0001);
    }
}
