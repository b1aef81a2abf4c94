/*
 * Builds device errors around a DosemeterExceptionMessage code, with the message taken from the
 * code's description or display string, or from given text; one overload also keeps a log message
 * and command text.
 */
using System;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Exception returned from EPD client when errors occur with the device.
    /// </summary>
    public class DosemeterException : Exception
    {
        public DosemeterException(DosemeterExceptionMessage code) : base(code.GetDescription())
        {
            ErrorCode = code;
        }

        /// <summary>
        /// Uses ToDisplayString for the message, unlike the other code-based overloads, and puts
        /// the command text in Source.
        /// </summary>
        public DosemeterException(DosemeterExceptionMessage code, string commandText, string logMessage) : base(code.ToDisplayString())
        {
            ErrorCode = code;
            LogMessage = logMessage;
            Source = commandText;
        }

        public DosemeterException(DosemeterExceptionMessage code, string message) : base(message)
        {
            ErrorCode = code;
        }

        /// <summary>
        /// ErrorCode is left at its default value here.
        /// </summary>
        public DosemeterException(string message, Exception inner) : base(message, inner)
        {
        }

        public DosemeterException(DosemeterExceptionMessage code, Exception inner) : base(code.GetDescription(), inner)
        {
            ErrorCode = code;
        }

        public DosemeterExceptionMessage ErrorCode { get; set; }

        public string LogMessage { get; set; }
    }
}
