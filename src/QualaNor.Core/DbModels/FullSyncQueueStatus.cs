/*
 * Full sync queue states; members after None number 1 to 4 implicitly.
 */
namespace QualaNor.Core.DbModels;

public enum FullSyncQueueStatus
{
    None = 0,
    Pending,
    QueueBuilding,
    QueueBuildCompleted,
    QueueBuildFailed
}
