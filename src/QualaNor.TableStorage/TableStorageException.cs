using System;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// Represents a exception that occurred when processing a <see cref="ITableStorage"/>.
    /// </summary>
    public class TableStorageException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableStorageException"/> class.
        /// </summary>
        public TableStorageException()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TableStorageException"/> with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public TableStorageException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TableStorageException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or
        /// a <see langword="null"/> reference (<c>Nothing</c> in Visual Basic) if no inner exception is specified.</param>
        public TableStorageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
