/*
 * Sync conflict state: Unresolved (0, the default) or Resolved (1).
 */
namespace QualaNor.Core.DbModels;

public enum SyncConflictStatus
{
    Unresolved,
    Resolved
}
