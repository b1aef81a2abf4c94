/*
 * Creates one DbSetReader per entity CLR type and caches it. The generic reader type is closed at
 * runtime, so callers that only hold an EF IEntityType can still get a reader for that type.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.SyncQueueing.Ordering.Interfaces;
using System;
using System.Collections.Concurrent;

namespace QualaNor.Modules.SyncQueueing.FullSync;

public class DbSetReaderFactory(IEntityOrdererResolver entityOrdererResolver, IServiceScopeFactory serviceScopeFactory) : IDbSetReaderFactory
{
	private readonly IEntityOrdererResolver entityOrdererResolver = entityOrdererResolver ?? throw new ArgumentNullException(nameof(entityOrdererResolver));
	private readonly IServiceScopeFactory serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
	/// <summary>
	/// Keyed by CLR type, so every IEntityType mapped to the same CLR type shares one reader;
	/// readers only hold the two injected services.
	/// </summary>
	private readonly ConcurrentDictionary<Type, IDbSetReader> readerCache = new();

	public IDbSetReader GetOrCreate(IEntityType entityType)
	{
		ArgumentNullException.ThrowIfNull(entityType);

		// Under concurrent first requests, ConcurrentDictionary may run the factory more than
		// once, but only one reader is stored and returned.
		return readerCache.GetOrAdd(entityType.ClrType, clrType =>
		{
			// MakeGenericType throws ArgumentException when clrType does not meet the reader's
			// class and ISyncableEntity constraints.
			var closedType = typeof(DbSetReader<>).MakeGenericType(clrType);

			return (IDbSetReader) Activator.CreateInstance(closedType, entityOrdererResolver, serviceScopeFactory);
		});
	}
}
