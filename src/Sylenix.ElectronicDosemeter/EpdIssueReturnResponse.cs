using System.Collections.Generic;
using System.Linq;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// A response from an EPD issuance so that warnings can be displayed to the user.
    /// </summary>
    public class EpdIssueReturnResponse
    {
        /// <summary>
        /// Warnings do not change Successful, so an issue can succeed and still carry warnings.
        /// </summary>
        private readonly List<DosemeterException> warnings;

        public EpdIssueReturnResponse()
        {
            warnings = new List<DosemeterException>();
        }

        /// <summary>
        /// Gets a flag to indicate if the EPD was successfully issued.
        /// </summary>
        public bool Successful { get; set; } = true;

        /// <summary>
        /// Checks if any warnings were returned in the response.
        /// </summary>
        public bool HasWarnings => warnings.Count > 0;

        /// <summary>
        /// Gets the warnings returned in the response.
        /// </summary>
        public IReadOnlyCollection<DosemeterException> Warnings => warnings.AsReadOnly();

        /// <summary>
        /// Adds a warning to the response.
        /// </summary>
        /// <param name="DosemeterException">The warning to add.</param>
        public void AddWarning(DosemeterException DosemeterException)
        {
            // Null and duplicate warnings are added as they are, and each one counts toward
            // HasWarnings.
            warnings.Add(DosemeterException);
        }
    }
}
