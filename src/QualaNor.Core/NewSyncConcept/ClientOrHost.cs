/*
 * Sync role of a side: Client (0, the default) or Host (1).
 */
namespace QualaNor.Core.NewSyncConcept;

public enum ClientOrHost
{
    Client,
    Host
}
