/*
 * Flags whether the sync client has been configured; implementers can set it.
 */
namespace QualaNor.Client.Shared.Interfaces
{
    public interface ISyncClientStatus
    {
        bool IsSyncClientConfigured { get; set; }
    }
}
