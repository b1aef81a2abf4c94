/*
 * Produces one Department for each entry of a fixed list of names, with codes numbered from 1 in
 * list order. Roughly 40 percent of departments are linked to a company whose ID comes from the
 * injected company seed provider, and the rest get no company. The rules extend the Bogus faker
 * supplied by the base class. Names are indexed by the faker's running index, and GenerateCount
 * reports the list length so that index can cover each name once.
 */
using System.Linq;
using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

public class DepartmentSeedProvider : DbEntitySeedProvider<Department>
{
    /// <summary>
    /// Order matters here: a department's name is taken from its position in this array and its
    /// Code is that position plus one, so inserting or reordering entries changes which code each
    /// name receives.
    /// </summary>
    private static readonly string[] DEPARTMENT_NAMES =
    {
        "Radiology",
        "Nuclear Medicine",
        "Radiation Oncology",
        "Medical Physics",
        "Clinical Dosimetry",
        "Oncology",
        "Cardiology",
        "Neurology",
        "Pathology",
        "Pharmacy",
        "Surgical Services",
        "Intensive Care Unit",
        "Anesthesiology",
        "Orthopedics",
        "Emergency Medicine",
        "Blood Bank & Transfusion",
        "Infection Control",
        "Patient Safety",
        "Occupational Health",
        "Industrial Hygiene",
        "Radiation Safety",
        "Health Physics",
        "Radiation Protection",
        "Dosimetry Services",
        "Environmental Monitoring",
        "Radiological Emergency Response",
        "Contamination Control",
        "Shielding & Source Control",
        "Personal Protective Equipment",
        "Bioassay & Internal Dosimetry",
        "Reactor Operations",
        "Nuclear Safety",
        "Criticality Safety",
        "Nuclear Fuel Handling",
        "Spent Fuel Management",
        "Reactor Maintenance",
        "Nuclear Engineering",
        "Control Room Operations",
        "Containment Systems",
        "Reactor Physics",
        "Thermal Hydraulics",
        "Fuel Cycle Management",
        "Decommissioning",
        "Radioactive Waste Management",
        "Nuclear Security",
        "Emergency Planning & Preparedness",
        "Nuclear Quality Assurance",
        "Instrumentation & Control",
        "Outage Management",
        "Nuclear Licensing",
        "Power Generation",
        "Turbine Operations",
        "Grid Operations",
        "Plant Operations",
        "Plant Chemistry",
        "Process Safety",
        "HVAC Systems",
        "Electrical Engineering",
        "Electrical Maintenance",
        "Mechanical Engineering",
        "Chemical Engineering",
        "Control Systems Engineering",
        "Reliability Engineering",
        "Asset Management",
        "Performance Improvement",
        "Renewable Energy Integration",
        "Solar Operations",
        "Wind Farm Operations",
        "Hydrogen Systems",
        "Steam Generation",
        "Structural Engineering",
        "Geotechnical Engineering",
        "Fire Protection Engineering",
        "Nondestructive Testing",
        "Calibration & Metrology",
        "Laboratory Services",
        "Research & Development",
        "Innovation & Technology",
        "Data Analytics",
        "Field Operations",
        "Health, Safety & Environment",
        "Regulatory Affairs",
        "Environmental Compliance",
        "Process Safety Management",
        "Risk Management",
        "Licensing & Permitting",
        "Safety Operations",
        "Quality Assurance",
        "Document Control",
        "Records Management",
        "Human Resources",
        "Finance & Accounting",
        "Legal & Compliance",
        "Information Technology",
        "Procurement & Contracts",
        "Training & Development",
        "Supply Chain Management",
        "Materials Management",
        "Contractor Management",
        "Executive Management",

    };

    /// <summary>
    /// Read only in CreateFaker, to collect the company IDs that departments may point to.
    /// </summary>
    private readonly IDbEntitySeedProvider<Company> companySeedProvider;

    public DepartmentSeedProvider(IDbEntitySeedProvider<Company> companySeedProvider)
    {
        this.companySeedProvider = companySeedProvider;
    }

    /// <summary>
    /// Equal to the number of names, so each generated department can take a distinct entry from
    /// DEPARTMENT_NAMES.
    /// </summary>
    public override int GenerateCount => DEPARTMENT_NAMES.Length;

    protected override Faker<Department> CreateFaker()   
    {
        // Generates the companies once per faker and keeps only their IDs in a list, which every
        // department's CompanyId rule then picks from.
        var companyIds = companySeedProvider.Generate().Select(c => c.ID).ToList();

        // IndexFaker is 0 for the first department, so it gets the name "Radiology" and the Code
        // "1", the second gets "Nuclear Medicine" and "2", and so on. For CompanyId,
        // Random.Bool(0.4f) is true about 4 times in 10, and only then is a random company ID
        // picked; otherwise the department has no company.
        return base.CreateFaker()
                .RuleFor(d => d.Name, f => DEPARTMENT_NAMES[f.IndexFaker])
                .RuleFor(d => d.Code, f => (1 + f.IndexFaker).ToString())
                .RuleFor(d => d.CompanyId, f => f.Random.Bool(0.4f) ? f.PickRandom(companyIds) : null);
    }
}
