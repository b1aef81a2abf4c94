/*
 * Extends the base index filter for SyncChangeEntryBase with an optional, nullable SyncClientId
 * value.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Models.Filters;

[JSViewModel]
public class SyncChangeEntryBaseIndexFilter
    : DbEntityIndexFilter<SyncChangeEntryBase> {
    public Guid? SyncClientId { get; set; }
}
