namespace QualaNor.Core.DbModels;

/// <summary>
/// Kind of change recorded for an entity (change history and sync change entries).
/// </summary>
public enum ChangeType
{
    Insert,
    Update,
    Delete
}
