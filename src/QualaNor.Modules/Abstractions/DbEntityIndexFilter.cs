/*
 * Adds an optional array of entity ids to index filters over database entities.
 */
using System;
using QualaNor.Observable.Models;

namespace QualaNor.Modules.Abstractions;

public abstract class DbEntityIndexFilter<T> : IndexFilter<T> where T: DbEntity
{
    public Guid[]? EntityIds { get; set; }
}
