/*
 * Reads an ordered query in pages of batchSize rows using Skip and Take until a page comes back
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Extensions
{
    public static class OrderedQueryableExtensions
    {
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IOrderedQueryable<T> query, int batchSize)
        {
            var skip = 0;
            IEnumerable<T>? chunk;

            do
            {
                // Each chunk is a deferred query that runs again on every enumeration, including
                // both Any calls and the caller's own loop.
                chunk = query.Skip(skip).Take(batchSize).AsEnumerable();

                if (chunk.Any())
                {
                    yield return chunk;
                    // With 250 rows and batchSize 100, the skips are 0, 100 and 200, then skip 300
                    // returns nothing and ends the loop; batchSize 0 yields nothing.
                    skip += batchSize;
                }
            }
            while (chunk.Any());
        }
    }
}
