/*
 * Kinds of medical exam, PreEmployment 0, Annual 1, Special 2 and Review 3. Each is bound to its
 * LocalizedText key by nameof, so a missing resource fails the build.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum MedicalExamType
{
    [Display(nameof(MedicalExamType_PreEmployment), typeof(LocalizedText))]
    PreEmployment,

    [Display(nameof(MedicalExamType_Annual), typeof(LocalizedText))]
    Annual,

    [Display(nameof(MedicalExamType_Special), typeof(LocalizedText))]
    Special,

    [Display(nameof(MedicalExamType_Review), typeof(LocalizedText))]
    Review
}
