using System.Collections.Immutable;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Template data for generating zones. The radiological safety ontology is hierarchical:
/// each group has one parent zone (a facility/service area) that contains several child
/// zones (the spaces within it). Hand seeding this means threading each child's ParentID
/// to the parent's ID; <see cref="GetGroup"/> returns a whole group in the parents-first
/// order a sequential seeder needs.
/// </summary>
internal class ZoneDataSet
{
    /// <summary>
    /// Each entry is one group: a parent name plus its children, so the 13 groups give 13 parents
    /// and 75 children, 88 zones in all. The order here fixes which group a given index returns.
    /// </summary>
    private static readonly ZoneSeedTemplate[] templates =
    [
        new("Protected Area", ["Main Gate", "Protected Area Access", "Change Area"]),
        new("Reactor Operations", ["Reactor Building", "Control Room", "Reactor Auxiliary Building", "Fuel Handling Area", "Spent Fuel Pool"]),
        new("Plant Support", ["Turbine Hall", "Emergency Diesel Generator Room", "Switchyard", "Cooling Water Intake", "Cooling Tower Basin"]),
        new("Radiation Safety", ["Health Physics Office", "Dosimetry Issue Point", "Decontamination Area", "Radwaste Processing", "Chemistry Lab"]),
        new("Site Services", ["Warehouse", "Maintenance Workshop", "Training Center", "Admin Building", "Outage Control Center"]),
        new("Controlled Operations", ["Controlled Area", "Source Storage", "Shielded Work Cell", "Hot Lab"]),
        new("Radiation Monitoring", ["Monitoring Station", "Survey Meter Store", "RSO Office", "Decon Room"]),
        new("Lab Support", ["Sample Receipt", "Sample Preparation", "Counting Room", "Shielded Fume Hood", "Waste Segregation Area", "Waste Accumulation Area"]),
        new("Field Operations", ["Equipment Checkout", "Field Team Staging", "Loading Bay", "Instrument Workshop", "Calibration Lab"]),
        new("Radiology Department", ["Radiology Reception", "X-Ray Room 1", "CT Suite", "Fluoroscopy Room", "Mammography Room", "Interventional Radiology"]),
        new("Nuclear Medicine", ["Nuclear Medicine Reception", "Gamma Camera Room", "PET-CT Suite", "Radiopharmacy", "Uptake Room", "Injection Room", "Isotope Storage", "Decay Storage"]),
        new("Radiation Oncology", ["Radiation Oncology Reception", "Linear Accelerator Vault 1", "Linear Accelerator Vault 2", "Brachytherapy Suite", "Treatment Planning", "Mold Room", "Physics QA Room", "Dosimetry Office", "Staff Change Room"]),
        new("Research Lab", ["Radioisotope Store", "Cell Labeling Suite", "Animal Imaging Room", "Freezer Room", "Clean Corridor", "Controlled Corridor", "Lab Manager Office", "Radiation Safety Office"]),
    ];

    /// <summary>
    /// Total zone count across all groups (one parent plus its children per group).
    /// </summary>
    public int TotalZoneCount => templates.Sum(template => 1 + template.ChildNames.Length);

    /// <summary>
    /// Returns one group as a flat, parents-first ordered list of new zone definitions.
    /// The seeder creates each entry in order and links a child's ParentID to the ID of
    /// its parent's most recently created copy.
    /// </summary>
    public IReadOnlyList<ZoneSeedDefinition> GetGroup(int groupIndex)
    {
        // The modulo wraps any index past the end back to the start, so index 13 returns the first
        // group again and the seeder can ask for more groups than exist. A negative index gives a
        // negative remainder and throws.
        var template = templates[groupIndex % templates.Length];

        // The parent must come first: a child can only take a ParentID once its parent's copy has
        // been created, and the seeder links to the most recently created parent.
        List<ZoneSeedDefinition> definitions = [new(template.ParentName, IsParent: true)];
        // Children keep their template order, so repeated calls yield the same sequence.
        definitions.AddRange(template.ChildNames.Select(name => new ZoneSeedDefinition(name, IsParent: false)));

        // Each call builds a new list, so a caller can change it without touching the templates or
        // other groups.
        return definitions;
    }
}

/// <summary>
/// A single zone to create. This is separate from the entity so the ParentID linkage can
/// be resolved by the seeder as copies are created.
/// </summary>
internal record ZoneSeedDefinition(string Name, bool IsParent);

/// <summary>
/// A group template: a parent zone and its child zones. Each child gets the parent's ID
/// assigned as its ParentID.
/// </summary>
internal record ZoneSeedTemplate(string ParentName, string[] ChildNames);
