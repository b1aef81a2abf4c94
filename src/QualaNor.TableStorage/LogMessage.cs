using System;
using Microsoft.Extensions.Logging;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A container for log messages that are stored in a <see cref="ITableStorage"/>.
    /// </summary>
    public class LogMessage : IStorageEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage"/> class.
        /// </summary>
        public LogMessage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage"/> class with the specified log details.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="logName">The logger name.</param>
        /// <param name="threadId">The unique identifier of the thread that recorded the log message.</param>
        /// <param name="message">The log message.</param>
        /// <param name="e">The exception.</param>
        public LogMessage(LogLevel level, string logName, int threadId, string message, Exception e)
        {
            // The timestamp is taken in UTC when the object is built, not when it is stored.
            Timestamp = DateTime.UtcNow;
            LogLevel = level;
            LogName = logName;
            ThreadId = threadId;
            Message = message;

            // Exception stays null when no exception is given.
            if (e != null)
            {
                Exception = new LogException(e);
            }
        }

        /// <summary>
        /// Gets or sets the timestamp when the log message was recorded.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the severity of the log message.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the name of the application or logger instance which recorded the message.
        /// </summary>
        public string LogName { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the thread in which the message was recorded.
        /// </summary>
        public int ThreadId { get; set; }

        /// <summary>
        /// Gets or sets the log message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the exception that was being processed, if any.
        /// </summary>
        public LogException Exception { get; set; }

        /// <summary>
        /// Gets the <see cref="HandlerInfo"/> for the <see cref="LogMessage"/>.
        /// </summary>
        public static HandlerInfo HandlerInfo
        {
            // A new instance on every read, so changing one does not affect later reads; the
            // instances still compare equal through HandlerInfo.Equals.
            get
            {
                return new HandlerInfo
                {
                    Name = "LogsMessages",
                    ProviderMeasurementType = typeof(LogMessage),
                    StorageType = typeof(LogMessage),
                };
            }
        }

        /// <summary>
        /// Returns only the text, without level, logger name or exception details; may be null.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
