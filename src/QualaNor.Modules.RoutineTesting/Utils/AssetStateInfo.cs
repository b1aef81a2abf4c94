/*
 * An internal property bag for one asset's usage state. It holds its issue and enabled status,
 * probe settings, an optional linked asset and probe, and flags saying whether the link or the
 * probe prevents use.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using Guid = System.Guid;
using DateTimeOffset = System.DateTimeOffset;
using DateTime = System.DateTime;

namespace QualaNor.Modules.RoutineTesting.Utils;

class AssetStateInfo
{
    public Guid AssetId { get; set; }

    /// <summary>
    /// Null when the asset has no linked asset, in which case LinkedAssetIsIssued says nothing
    /// meaningful.
    /// </summary>
    public Guid? LinkedAssetId { get; set; }

    public bool LinkedAssetIsIssued { get; set; }

    public bool IsIssued { get; set; }

    public bool IsEnabled { get; set; }

    public bool IsProbe { get; set; }

    public bool IsProbeCalibrationDependant { get; set; }

    public ProbeRequirement ProbeRequirement { get; set; }

    public Guid? ProbeId { get; set; }

    /// <summary>
    /// Has no initializer, so it stays null until the caller assigns it; readers must handle null
    /// as well as an empty array.
    /// </summary>
    public AssetStateRelationship[] AssetStateRelationships { get; set; }

    public bool LinkedAssetPreventsUse { get; set; }

    public bool ProbePreventsUse { get; set; }
}
