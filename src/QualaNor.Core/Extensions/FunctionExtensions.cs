/*
 * Composes two functions: Then returns a new function that feeds its argument through function1
 * and passes that result to function2.
 */
using System;

namespace QualaNor.Core.Extensions
{
    public static class FunctionExtensions
    {
        public static Func<T1, T3> Then<T1, T2, T3>(this Func<T1, T2> function1, Func<T2, T3> function2)
        {
            return t => {
                var t2 = function1(t);
                var t3 = function2(t2);
                return t3;
            };
        }
    }
}
