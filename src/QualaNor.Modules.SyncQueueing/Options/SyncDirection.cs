/*
 * Flags enum in which TwoWay combines both one-way directions, value 3.
 */
namespace QualaNor.Modules.SyncQueueing.Options;

public enum SyncDirection
{
	None = 0,
	OneWayToHost = 1 << 0,
	OneWayToClient = 1 << 1,
	TwoWay = OneWayToHost | OneWayToClient
}
