/*
 * An Exception subclass with the three usual constructors, each passing its arguments straight to
 * the base Exception.
 */
using System;

namespace Sylenix.Observable.Validation
{
    public class ValidationException : Exception
    {
        public ValidationException() : base()
            {}
        public ValidationException(string message) : base(message)
            { }
        public ValidationException(string message, Exception innerException) : base(message, innerException)
            {}
    }
}
