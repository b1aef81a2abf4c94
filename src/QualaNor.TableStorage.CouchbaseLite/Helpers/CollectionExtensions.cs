using Couchbase.Lite;

namespace QualaNor.TableStorage.CouchbaseLite.Helpers;

/// <summary>
/// Extension methods for Collection to provide safe document operations.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// Safely purges a document, handling cases where the document doesn't exist or has already been purged.
    /// </summary>
    /// <param name="collection">The collection containing the document.</param>
    /// <param name="docId">The document ID to purge.</param>
    public static void TryPurge(this Collection collection, string docId)
    {
        // Only the NotFound error is swallowed, so purging an absent document counts as success;
        // every other Couchbase error still propagates.
        try
        {
            collection.Purge(docId);
        }
        catch (CouchbaseLiteException ex) when (ex.Error == CouchbaseLiteError.NotFound)
        {
            // Document doesn't exist or has already been purged - this is fine, purging is idempotent
        }
    }
}
