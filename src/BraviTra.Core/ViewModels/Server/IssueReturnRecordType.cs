/*
 * Kinds of issue/return record; Electronic is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Server;

public enum IssueReturnRecordType
{
    Electronic,
    Manual,
    Adjustment,
    ElectronicCheckIn,
    ElectronicAlarmUpdate,
}
