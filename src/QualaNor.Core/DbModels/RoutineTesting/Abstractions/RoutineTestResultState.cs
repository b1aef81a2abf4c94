/*
 * Routine test result states: InProgress 0 (so the default), Passed 1, Failed 2 and Voided 3. Each
 * has a Display attribute that takes its label from LocalizedText.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.RoutineTesting.Abstractions;

public enum RoutineTestResultState
{
    [Display(nameof(RoutineTestResultState_InProgress), typeof(LocalizedText))]
    InProgress,

    [Display(nameof(RoutineTestResultState_Passed), typeof(LocalizedText))]
    Passed,

    [Display(nameof(RoutineTestResultState_Failed), typeof(LocalizedText))]
    Failed,

    [Display(nameof(RoutineTestResultState_Voided), typeof(LocalizedText))]
    Voided
}
