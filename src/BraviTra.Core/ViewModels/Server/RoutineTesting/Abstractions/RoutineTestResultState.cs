/*
 * Routine test result states; InProgress is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions
{
    public enum RoutineTestResultState
    {
        InProgress,
        Passed,
        Failed,
    }
}
