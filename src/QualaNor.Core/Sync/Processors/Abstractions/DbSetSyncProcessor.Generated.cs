/*
 * Defines the non-generic contract for a processor that syncs one entity set. It exposes the
 * entity type and provides ways to fetch and count changes for a sync source and time window. It
 * also merges client and host entries into a response and applies entries sent back. The range
 * overloads convert a DateTimeOffsetRange into calls on the abstract from/to members.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public abstract class DbSetSyncProcessor
{
	public abstract IEntityType EntityType { get; }

	public abstract Type EntityClrType { get; }

	public abstract DbSetSyncResponse Sync(Guid? syncSourceId, IReadOnlyCollection<ISyncEntry> clientEntries, IReadOnlyCollection<ISyncEntry> hostEntries);

	public abstract IEnumerable<ISyncEntry> GetChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to);

	public IEnumerable<ISyncEntry> GetChanges(Guid? syncSourceId, DateTimeOffsetRange syncWindow)
	{
		// Fetching changes needs a closed window, so a range without EndDate throws instead of
		// being given a default.
		if (!syncWindow.EndDate.HasValue)
		{
			throw new ArgumentException("The end date of the sync window must be specified.");
		}

		var result = GetChanges(syncSourceId, syncWindow.StartDate, syncWindow.EndDate.Value);

		return result;
	}

	public abstract TableSyncSummary CountChanges(Guid? syncSourceId, DateTimeOffset? from, DateTimeOffset to);

    public TableSyncSummary CountChanges(Guid? syncSourceId, DateTimeOffsetRange syncWindow)
	{
		// Counting accepts an open range, unlike fetching: a missing EndDate is taken as the
		// current UTC time.
		var result = CountChanges(syncSourceId, syncWindow.StartDate, syncWindow.EndDate ?? DateTimeOffset.UtcNow);

		return result;
	}

    public abstract IReadOnlyCollection<SyncFailure> HandleResponse(Guid? syncSourceId, IReadOnlyCollection<ISyncEntry> entries);

    public string FullName => GetType().FullName;
}
