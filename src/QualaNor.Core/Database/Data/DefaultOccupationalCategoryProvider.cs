/*
 * Defines a fixed set of occupational categories as shared static instances. All returns those
 * eight instances in a new collection on each call, but the elements are the same objects as the
 * static fields, so any change to one is seen everywhere. The order in All is not the order of the
 * codes.
 */
using Sylenix.CS.Universal;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Database.Data
{
  public static class DefaultOccupationalCategoryProvider
  {
    /// <summary>
    /// Yields the eight static fields below. A category added as a field must also be listed here
    /// to appear in All.
    /// </summary>
    public static IEnumerable<OccupationalCategory> All
    {
      get
      {
        return [
          NuclearReactorOperations, NuclearReactorMaintenance, NuclearFuelFabrication, NuclearFuelReprocessing,
          NuclearDecommissioning, SiteRadiography, OtherNuclearIndustryOperations, FromSystemSetup
        ];
      }
    }

    /// <summary>
    /// Code and Description are set only here. The class contains no lookup by code.
    /// </summary>
    public static readonly OccupationalCategory NuclearReactorOperations = new OccupationalCategory
    {
      Code = 103, Description = "NUCLEAR REACTOR OPERATIONS"
    };

    public static readonly OccupationalCategory NuclearReactorMaintenance = new OccupationalCategory
    {
      Code = 104, Description = "NUCLEAR REACTOR MAINTENANCE"
    };

    public static readonly OccupationalCategory NuclearFuelFabrication = new OccupationalCategory
    {
      Code = 105, Description = "NUCLEAR FUEL FABRICATION"
    };

    public static readonly OccupationalCategory NuclearFuelReprocessing = new OccupationalCategory
    {
      Code = 106, Description = "NUCLEAR FUEL REPROCESSING"
    };

    public static readonly OccupationalCategory NuclearDecommissioning = new OccupationalCategory
    {
      Code = 153, Description = "NUCLEAR DECOMMISSIONING"
    };

    public static readonly OccupationalCategory SiteRadiography = new OccupationalCategory
    {
      Code = 102, Description = "SITE RADIOGRAPHY"
    };

    public static readonly OccupationalCategory OtherNuclearIndustryOperations = new OccupationalCategory
    {
      Code = 150, Description = "OTHER NUCLEAR INDUSTRY OPERATIONS"
    };

    public static readonly OccupationalCategory FromSystemSetup = new OccupationalCategory
    {
      Code = 52, Description = "FROM SYSTEM_SETUP"
    };
  }
}
