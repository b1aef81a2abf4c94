/*
 * Two-valued outcome: Pass is 0 and so the default, Fail is 1.
 */
namespace QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

public enum PassOrFail
{
    Pass,
    Fail
}
