/*
 * Flags enum of sync roles, so Host and Client can be combined.
 */
namespace QualaNor.Modules.SyncQueueing;

[Flags]
public enum SyncRole
{
	None = 0,
	Host = 1 << 0,
	Client = 1 << 1
}
