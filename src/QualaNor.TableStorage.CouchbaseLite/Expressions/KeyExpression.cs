/*
 * Turns a sensor ID and a time range into a Couchbase Lite filter on document IDs, so a query
 * selects one sensor's documents between two instants by comparing ID strings.
 */
using System;
using System.Linq;
using Couchbase.Lite.Query;

namespace QualaNor.TableStorage.CouchbaseLite.Expressions;

internal static class KeyExpression
{
    public static IExpression BuildQuery(string sensorId, DateTime from, DateTime? to, bool includeStart, bool includeStop)
    {
        var start = from.ToUniversalTime();
        // A null end means no upper bound and is taken as DateTime.MaxValue.
        var stop = (to ?? DateTime.MaxValue).ToUniversalTime();

        // Format: {sensorId}_{ticks:D19} - documents are keyed by sensor ID and timestamp ticks
        string startKey = $"{sensorId}_{start.Ticks:D19}";
        // Ticks are zero-padded to 19 digits so that string order matches time order: ticks 5
        // become 0000000000000000005, which sorts before ticks 10.
        string stopKey = $"{sensorId}_{stop.Ticks:D19}";

        var startExpression = includeStart ? Meta.ID.GreaterThanOrEqualTo(Expression.String(startKey)) : Meta.ID.GreaterThan(Expression.String(startKey));
        var stopExpression = includeStop ? Meta.ID.LessThanOrEqualTo(Expression.String(stopKey)) : Meta.ID.LessThan(Expression.String(stopKey));

        var res = startExpression.And(stopExpression);

        return res;
    }
}
