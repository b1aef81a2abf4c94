using System;
using Couchbase;
using Couchbase.Lite;

namespace QualaNor.TableStorage.CouchbaseLite.Extensions;

/// <summary>
/// Extension methods for Database to get or create default collections for readers.
/// </summary>
public static class DatabaseExtensions
{
    /// <summary>
    /// Gets or creates the default collection for the specified device handler.
    /// </summary>
    /// <param name="db">The Couchbase Lite database.</param>
    /// <param name="handlerInfo">The device handler information.</param>
    /// <param name="sensorId">The sensor ID.</param>
    /// <returns>The default collection of the database.</returns>
    public static Collection GetOrCreateCollection(this Database db, HandlerInfo handlerInfo, Guid sensorId)
    {
        // The handler and sensor arguments are ignored; every caller receives the default
        // collection of the database.
        return db.GetDefaultCollection();
    }

    /// <summary>
    /// Gets the default collection for the specified device handler.
    /// </summary>
    /// <param name="db">The Couchbase Lite database.</param>
    /// <param name="handlerInfo">The device handler information.</param>
    /// <param name="sensorId">The sensor ID.</param>
    /// <returns>The default collection of the database.</returns>
    public static Collection GetCollection(this Database db, HandlerInfo handlerInfo, Guid sensorId)
    {
        // Same as GetOrCreateCollection: the arguments play no part and the default collection is
        // returned.
        return db.GetDefaultCollection();
    }
}
