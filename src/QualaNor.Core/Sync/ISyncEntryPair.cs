/*
 * Pairs a client-side and a host-side ISyncEntry, both exposed read-only.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;

namespace QualaNor.Core.Sync;

public interface ISyncEntryPair
{
    ISyncEntry ClientEntry { get; }
    ISyncEntry HostEntry { get; }
}
