/*
 * Compares two non-generic sequences element by element.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BraviTra.Helpers
{
    public static class Sequences
    {
        public static bool AreEqual(IEnumerable first, IEnumerable second)
        {
            // The same reference, or both null, counts as equal before anything is enumerated.
            if (first == second)
            {
                return true;
            }

            if (first == null || second == null)
            {
                return false;
            }

            var firstEnum = first.GetEnumerator();
            var secondEnum = second.GetEnumerator();

            while (firstEnum.MoveNext())
            {
                if (!secondEnum.MoveNext())
                {
                    return false;
                }

                // Elements compare by object.Equals, so two null elements match.
                if (!object.Equals(firstEnum.Current, secondEnum.Current))
                {
                    return false;
                }
            }

            // The second sequence must run out at the same point: 1, 2 against 1, 2, 3 gives false
            // here.
            return !secondEnum.MoveNext();
        }
    }
}
