/*
 * Adds LINQ helpers: null-to-empty, set difference by a key, a full outer join built on lookups,
 * and guards that throw on empty or multiple elements while passing the source through for
 * chaining.
 */
namespace System.Linq;

public static class EnumerableExtensions
{
    /// <summary>
    /// An empty sequence in place of null.
    /// </summary>
    public static IEnumerable<TSource> EmptyIfNull<TSource>(this IEnumerable<TSource> source)
        => source ?? Enumerable.Empty<TSource>();

    /// <summary>
    /// Projects second to its keys and hands them to the ExceptBy overload that takes a key
    /// sequence.
    /// </summary>
    public static IEnumerable<TSource> ExceptBy<TSource, TKey>(
        this IEnumerable<TSource> first,
        IEnumerable<TSource> second,
        Func<TSource,TKey> keySelector)
        => first.ExceptBy(second.Select(keySelector), keySelector);

    public static IEnumerable<TResult> FullOuterJoin<TOuter, TInner, TKey, TResult>(
        this IEnumerable<TOuter> outer,
        IEnumerable<TInner> inner,
        Func<TOuter, TKey> outerKeySelector,
        Func<TInner, TKey> innerKeySelector,
        Func<TOuter, TInner, TResult> resultSelector)
    {
        return outer.FullOuterJoin(inner, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);
    }

    public static IEnumerable<TResult> FullOuterJoin<TOuter, TInner, TKey, TResult>(
        this IEnumerable<TOuter> outer,
        IEnumerable<TInner> inner,
        Func<TOuter, TKey> outerKeySelector,
        Func<TInner, TKey> innerKeySelector,
        Func<TOuter, TInner, TResult> resultSelector,
        IEqualityComparer<TKey> comparer)
    {
        // Both lookups are built eagerly at call time; only the final query below is deferred.
        var outerLookup = outer.ToLookup(outerKeySelector, comparer);
        var innerLookup = inner.ToLookup(innerKeySelector, comparer);
        // The union of keys from both sides drives the join, so a key present on only one side
        // still yields a row.
        var keys = new HashSet<TKey>(outerLookup.Select(p => p.Key), comparer);
        keys.UnionWith(innerLookup.Select(p => p.Key));
        // DefaultIfEmpty pairs an unmatched item with default, null for references; keys repeated
        // on both sides give a cross product, e.g. 2 outer × 3 inner gives 6 results. Rows come in
        // the hash set's key order, not input order.
        var join =
        from key in keys
        from xOuter in outerLookup[key].DefaultIfEmpty()
        from xInner in innerLookup[key].DefaultIfEmpty()
        select resultSelector(xOuter, xInner);
        return join;
    }

    public static IEnumerable<TSource> Except<TSource>(
        this IEnumerable<TSource> first,
        IEnumerable<TSource> second,
        Func<TSource, object?> selector)
    {
        if (first == null) throw new ArgumentNullException(nameof(first));
        if (second == null) throw new ArgumentNullException(nameof(second));
        if (selector == null) throw new ArgumentNullException(nameof(selector));

        // Second is projected and scanned again for every element of first, costing first × second
        // selector calls; values are compared as objects with default equality.
        return first.Where(m => !second.Select(selector).Contains(selector(m)));
    }

    public static IEnumerable<TSource> ThrowIfEmpty<TSource>(this IEnumerable<TSource> source, string errorMessage)
    {
        using var enumerator = source.GetEnumerator();

        // Only the first element is read; the caller gets the original source back, so a lazy
        // query runs again when enumerated.
        if (!enumerator.MoveNext())
        {
            throw new InvalidOperationException(errorMessage);
        }

        return source;
    }

    public static IEnumerable<TSource> ThrowIfMoreThanOne<TSource>(this IEnumerable<TSource> source, string errorMessage)
    {
        using var enumerator = source.GetEnumerator();

        // The second MoveNext runs only after the first succeeds, so this throws only when at
        // least two elements exist.
        if (enumerator.MoveNext() && enumerator.MoveNext())
        {
            throw new InvalidOperationException(errorMessage);
        }

        return source;
    }

    /// <summary>
    /// As above, with the message made only when the check fails.
    /// </summary>
    public static IEnumerable<TSource> ThrowIfEmpty<TSource>(this IEnumerable<TSource> source, Func<string> errorMessage)
        => source.Any() ? source : throw new InvalidOperationException(errorMessage());

    /// <summary>
    /// As above, with the message made only when the check fails, from the elements found.
    /// </summary>
    public static IEnumerable<TSource> ThrowIfMoreThanOne<TSource>(this IEnumerable<TSource> source, Func<IEnumerable<TSource>, string> errorMessage)
        => source.Skip(1).Any() ? throw new InvalidOperationException(errorMessage(source)) : source;

    /// <summary>
    /// Reads at most take elements in one query and throws when more than one comes back.
    /// </summary>
    public static IEnumerable<TSource> ThrowIfMoreThanOne<TSource>(this IQueryable<TSource> source, int take, string errorMessage)
        => source.Take(take).ToArray().ThrowIfMoreThanOne(errorMessage);
}
