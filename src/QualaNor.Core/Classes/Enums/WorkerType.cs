/*
 * Lists the kinds of worker, each labelled through the LocalizedText entry named in its Display
 * attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Employee is zero and the default.
/// </summary>
public enum WorkerType
{
    [Display(nameof(WorkerType_Employee), typeof(LocalizedText))]
    Employee,

    [Display(nameof(WorkerType_Contractor), typeof(LocalizedText))]
    Contractor,

    /// <summary>
    /// Visitor has the implicit value 2.
    /// </summary>
    [Display(nameof(WorkerType_Visitor), typeof(LocalizedText))]
    Visitor
}
