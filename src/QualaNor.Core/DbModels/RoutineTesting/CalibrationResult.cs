/*
 * Extends the shared routine test result with an optional link to an Asset, held as a nullable key
 * plus a navigation property.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.Abstract;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
[DisplayAttribute(nameof(LocalizedText.CalibrationResult), typeof(LocalizedText))]
[CollectionDisplayAttribute(nameof(LocalizedText.CalibrationResults), typeof(LocalizedText))]
public class CalibrationResult : RoutineTestResult
{
    public Guid? ProbeId { get; set; }

    /// <summary>
    /// Newtonsoft skips this navigation, so JSON carries only ProbeId; a null ProbeId means no
    /// probe is linked.
    /// </summary>
    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.CalibrationResult_Probe), typeof(LocalizedText))]
    public virtual Asset? Probe { get; set; }
}
