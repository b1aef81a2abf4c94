using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A serializable representation of an exception.
    /// </summary>
    public class LogException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogException"/> class.
        /// </summary>
        public LogException()
        {
            // Collections are created up front, so an instance built from a null exception still
            // formats, yielding an empty string.
            Attributes = new Dictionary<string, string>();
            InnerExceptions = new List<LogException>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogException"/> class.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public LogException(Exception exception) : this()
        {
            if (exception != null)
            {
                // The assembly-qualified name keeps the full type identity after the exception
                // object is gone.
                AddAttribute("Type", exception.GetType().AssemblyQualifiedName);
                AddAttribute("Message", exception.Message);
                AddAttribute("Stack Trace", exception.StackTrace);

                // An AggregateException keeps all of its inner exceptions; any other exception
                // follows only its single InnerException, recursively.
                if (exception is System.AggregateException aggEx)
                {
                    foreach (var innerEx in aggEx.InnerExceptions)
                    {
                        InnerExceptions.Add(new LogException(innerEx));
                    }
                }
                else if (exception.InnerException != null)
                {
                    InnerExceptions.Add(new LogException(exception.InnerException));
                }
            }
        }

        /// <summary>
        /// Gets or sets the attributes that describe the exception.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; }

        /// <summary>
        /// Gets or sets the inner exceptions.
        /// </summary>
        public List<LogException> InnerExceptions { get; set; }

        /// <summary>
        /// Returns a formatted version of the exception to render in UI or reports.
        /// </summary>
        /// <returns>The formatted exception.</returns>
        public string ToFormattedString()
        {
            return ToFormattedString(0);
        }

        private string ToFormattedString(int tabIndentLevel)
        {
            // Each nesting level indents by 8 spaces: level 2 gets 16.
            var indentSpace = string.Empty.PadLeft(tabIndentLevel * 8);

            var sb = new StringBuilder();

            foreach (var attribute in Attributes)
            {
                var attributeValue = $"{attribute.Key}: {attribute.Value}";
                sb.AppendLine(indentSpace + attributeValue);
            }

            if (InnerExceptions.Any())
            {
                sb.AppendLine(indentSpace + "Inner Exceptions:");

                foreach (var innerException in InnerExceptions)
                {
                    var innerExceptionMessage = innerException.ToFormattedString(tabIndentLevel + 1);
                    sb.AppendLine(indentSpace + innerExceptionMessage);
                }
            }

            // Dropping the trailing newline lets a nested result be appended with AppendLine
            // without leaving a blank line.
            var message = sb.ToString().TrimEnd();
            return message;
        }

        private void AddAttribute(string key, string value)
        {
            // Dictionary.Add throws on a duplicate key; the constructor adds each key only once.
            Attributes.Add(key, value);
        }
    }
}
