/*
 * Adds no members to the shared routine test result; it only gives maintenance results their own
 * type and localized display names.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
[DisplayAttribute(nameof(LocalizedText.MaintenanceResult), typeof(LocalizedText))]
[CollectionDisplayAttribute(nameof(LocalizedText.MaintenanceResults), typeof(LocalizedText))]
public class MaintenanceResult : RoutineTestResult
{
}
