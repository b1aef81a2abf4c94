/*
 * Fills a fixed number of zones, taken from ZoneDataSet, with names, parent links and an ownership
 * scope. Generate walks the faker's zone list in consecutive slices, one slice per data-set group,
 * until the list is used up. ApplyScope scopes each group as a whole, rotating through global,
 * customer and facility scope. The group's definitions are then applied in order, so each
 * non-parent zone hangs under the most recent parent in its own group.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic hierarchical zones for seeded customers and facilities.
/// </summary>
public class ZoneSeedProvider : DbEntitySeedProvider<Zone>
{
    private readonly ZoneDataSet dataSet = new();
    private readonly IDbEntitySeedProvider<Customer> customerSeedProvider;
    private readonly IDbEntitySeedProvider<Facility> facilitySeedProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="ZoneSeedProvider"/> class.
    /// </summary>
    /// <param name="customerSeedProvider">Provider used to resolve generated customer identifiers.</param>
    /// <param name="facilitySeedProvider">Provider used to resolve generated facility identifiers.</param>
    public ZoneSeedProvider(
        IDbEntitySeedProvider<Customer> customerSeedProvider,
        IDbEntitySeedProvider<Facility> facilitySeedProvider)
    {
        this.customerSeedProvider = customerSeedProvider;
        this.facilitySeedProvider = facilitySeedProvider;
    }

    /// <inheritdoc />
    public override int GenerateCount => this.dataSet.TotalZoneCount;

    /// <summary>
    /// Generates deterministic zones across global, customer-scoped, and facility-scoped structures.
    /// </summary>
    /// <returns>A sequence of generated zone records.</returns>
    public override IEnumerable<Zone> Generate()
    {
        var zones = this.CreateFaker().Generate(GenerateCount);
        var customerIds = this.customerSeedProvider.Generate().Select(customer => customer.ID).ToList();
        var facilities = this.facilitySeedProvider.Generate()
            .Select(facility => new FacilityScope(facility.ID, facility.CustomerId))
            .ToList();

        var zoneIndex = 0;
        var groupIndex = 0;

        while (zoneIndex < zones.Count)
        {
            var group = this.dataSet.GetGroup(groupIndex);
            var remainingCount = zones.Count - zoneIndex;
            // Math.Min keeps the final slice inside the list when fewer zones remain than the
            // group has definitions.
            var groupCount = Math.Min(group.Count, remainingCount);
            // The slice holds the same zone objects as zones, so every change made through
            // groupZones lands in the returned list.
            var groupZones = zones.Skip(zoneIndex).Take(groupCount).ToList();

            this.ApplyScope(groupZones, customerIds, facilities, groupIndex);

            // Reset for each group, so a non-parent definition that comes before any parent in its
            // group gets no parent. The hierarchy is only one level deep, because parents always
            // get a null ParentId.
            Guid? currentParentId = null;
            for (var definitionIndex = 0; definitionIndex < groupZones.Count; definitionIndex++)
            {
                var zone = groupZones[definitionIndex];
                var definition = group[definitionIndex];

                zone.Name = definition.Name;
                zone.ParentId = definition.IsParent ? null : currentParentId;

                if (definition.IsParent)
                {
                    // The parent's ID is read from the generated record as it stands, so children
                    // point at a zone in this same list.
                    currentParentId = zone.ID;
                }
            }

            zoneIndex += groupCount;
            groupIndex++;
        }

        return zones;
    }

    private void ApplyScope(
        IReadOnlyList<Zone> zones,
        IReadOnlyList<Guid> customerIds,
        IReadOnlyList<FacilityScope> facilities,
        int groupIndex)
    {
        // Example: group 4 gives 4 % 3 = 1, which is customer scope using customerIds[4 % count];
        // with three customers that is index 1. Group 5 gives facility scope.
        var scopePattern = groupIndex % 3;

        switch (scopePattern)
        {
            case 0:
                foreach (var zone in zones)
                {
                    zone.CustomerId = null;
                    zone.FacilityId = null;
                }

                break;
            case 1:
            {
                // At least one customer is required once any group falls in pattern 1, and at
                // least one facility once any group falls in the default pattern.
                var customerId = customerIds[groupIndex % customerIds.Count];
                foreach (var zone in zones)
                {
                    zone.CustomerId = customerId;
                    zone.FacilityId = null;
                }

                break;
            }
            default:
            {
                var facility = facilities[groupIndex % facilities.Count];
                foreach (var zone in zones)
                {
                    // The facility's own customer is copied, so the zone's two keys agree. A
                    // facility without a customer leaves CustomerId null.
                    zone.CustomerId = facility.CustomerId;
                    zone.FacilityId = facility.ID;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Keeps only the two keys that ApplyScope needs from each facility.
    /// </summary>
    private readonly record struct FacilityScope(Guid ID, Guid? CustomerId);
}
