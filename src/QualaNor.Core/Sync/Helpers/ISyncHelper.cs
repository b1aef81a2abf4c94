/*
 * Two operations on an ISyncConfig: InitiateSync, whose isFirstRun flag defaults to false, and
 * RunSync, which also takes a CancellationToken.
 */
using QualaNor.Core.Sync.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Sync.Helpers;

public interface ISyncHelper
{
    Task InitiateSync(ISyncConfig syncConfig, bool isFirstRun = false);
    Task RunSync(ISyncConfig syncConfig, CancellationToken cancellationToken);
}
