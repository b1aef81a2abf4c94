/*
 * Returns the longer of two time spans, or the first on a tie.
 */
using System;

namespace QualaNor.Core.Sync.Extensions
{
    public static class MathUtilities
    {
        public static TimeSpan Max(TimeSpan first, TimeSpan second) => first >= second ? first : second;
    }
}
