using System.Text.RegularExpressions;

namespace Sylenix.CS.Universal.Classes {
    /// <summary>
    /// Checks the form of contact details entered by users.
    /// </summary>
    public static class RegexUtilities {
        private static readonly Regex EmailAddress = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.Compiled);

        // An international number: an optional +, then digits that may be grouped by spaces, dashes, dots or parentheses.
        private static readonly Regex PhoneNumber = new Regex(@"^\+?[0-9][0-9 ()\-.]{5,}[0-9]$", RegexOptions.Compiled);

        public static bool IsValidEmailAddress(string emailAddress) => emailAddress != null && EmailAddress.IsMatch(emailAddress.Trim());

        public static bool IsValidPhoneNumber(string phoneNumber) => phoneNumber != null && PhoneNumber.IsMatch(phoneNumber.Trim());
    }
}
