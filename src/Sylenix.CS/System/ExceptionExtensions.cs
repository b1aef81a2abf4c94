using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception and all its inner exceptions, depth first (every inner exception of an AggregateException).
        /// </summary>
        public static IEnumerable<Exception> GetInnerExceptionTree(this Exception exception)
        {
            if (exception == null)
                yield break;
            yield return exception;
            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : new[] { exception.InnerException }.Where(m => m != null);
            foreach (var child in inner.SelectMany(GetInnerExceptionTree))
                yield return child;
        }

        /// <summary>
        /// The messages of the exception and its inner exceptions, each once, for showing to a user.
        /// </summary>
        public static string GetDisplayMessage(this Exception exception)
            => string.Join(" ", exception.GetInnerExceptionTree().Select(m => m.Message).Distinct());
    }
}
