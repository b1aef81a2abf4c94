/*
 * Extends the shared routine test definition with two optional text fields, each shown through a
 * localized resource name; nothing in this class reads or checks them.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
[DisplayAttribute(nameof(LocalizedText.CalibrationDefinition), typeof(LocalizedText))]
[CollectionDisplayAttribute(nameof(LocalizedText.CalibrationDefinitions), typeof(LocalizedText))]
public class CalibrationDefinition : RoutineTestDefinition
{
    /// <summary>
    /// A plain nullable string; no code here checks that it names an existing field.
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.CalibrationDefinition_CalibrationDateFieldName), typeof(LocalizedText))]
    public string? CalibrationDateFieldName { get; set; }

    [DisplayAttribute(nameof(LocalizedText.CalibrationDefinition_AssetIdFieldName), typeof(LocalizedText))]
    public string? AssetIdFieldName { get; set; }
}
