using System;
using System.Text.Json.Serialization;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// EF Core stores this as part of the owning entity, so it has no key or identity of its own.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Owned]
    [JSViewModel]
    public class ExceptionInfo: IValidatableEntity
    {
        /// <summary>
        /// Gets or sets the full name of the type of exception (exception.GetType().FullName).
        /// </summary>
        /// <value>
        /// The full name of the type.
        /// </value>
        [Display(nameof(LocalizedText.ExceptionInfo_ExceptionFullTypeName), typeof(LocalizedText))]
        public string FullTypeName { get; set; }
        
        /// <summary>
        /// Gets or sets a vague description of the error, exception.Message.
        /// </summary>
        /// <value>
        /// A vague description of the error, exception.Message.
        /// </value>
        [Display(nameof(LocalizedText.ExceptionInfo_ExceptionMessage), typeof(LocalizedText))]
        public string Message { get; set; }
        
        /// <summary>
        /// Gets or sets a string representation of the immediate frames on the call stack,
        /// exception.StackTrace.
        /// </summary>
        /// <value>
        /// The stack trace.
        /// </value>
        [Display(nameof(LocalizedText.ExceptionInfo_ExceptionStackTrace), typeof(LocalizedText))]
        public string StackTrace { get; set; }
        
        #region IValidatableEntity Methods

        public void Validate()
        {
            // Uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a whitespace-only value passes
            // these checks.
            if (string.IsNullOrEmpty(FullTypeName))
            {
                throw new ValidationException(LocalizedText.ExceptionInfo_Exception_FullTypeNameRequired);
            }

            if (string.IsNullOrEmpty(Message))
            {
                throw new ValidationException(LocalizedText.ExceptionInfo_Exception_MessageRequired);
            }

            // An exception that was created but never thrown has a null StackTrace. Building from
            // such an exception with FromException gives an instance that fails here.
            if (string.IsNullOrEmpty(StackTrace))
            {
                throw new ValidationException(LocalizedText.ExceptionInfo_Exception_StackTraceRequired);
            }
        }

        /// <summary>
        /// Create an instance of <see cref="ExceptionInfo"/> from an <see cref="Exception"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>An instance of ExceptionInfo.</returns>
        public static ExceptionInfo FromException(Exception exception)
        {
            // Throws ArgumentNullException up front instead of a NullReferenceException from
            // GetType below.
            ArgumentNullException.ThrowIfNull(exception);
            
            // Copies only strings. The result keeps no reference to the exception, so it can be
            // persisted on its own.
            return new ExceptionInfo
            {
                FullTypeName = exception.GetType().FullName,
                Message = exception.GetDisplayMessage(),
                StackTrace = exception.StackTrace,
            };
        }

        #endregion IValidatableEntity Methods
    }
}
