/*
 * Names two sync phases, NewAndModified and Deleted, as a plain enum without display text. The
 * values follow declaration order, with NewAndModified 0 and Deleted 1, so adding a member at the
 * end keeps both numbers.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.SignalR.HubProxies;

namespace QualaNor.Core.SignalR.HubProxies;

public enum SyncStep
{
    NewAndModified,
    Deleted,
}
