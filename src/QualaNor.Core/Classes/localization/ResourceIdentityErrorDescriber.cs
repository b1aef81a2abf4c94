using Microsoft.AspNetCore.Identity;
using QualaNor.Core.Resources;
using System.Globalization;

namespace QualaNor.Core.Classes.localization
{
    /// <summary>
    /// Replaces the default Identity error texts with LocalizedText resources. Each Code stays the
    /// method name, so code that matches on Code is unaffected by the chosen language.
    /// </summary>
    public class ResourceIdentityErrorDescriber : IdentityErrorDescriber
    {
        // Summary:
        //     Returns the default IdentityError.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError DefaultError() { return new IdentityError { Code = nameof(DefaultError), Description = LocalizedText.DefaultError }; }

        //
        // Summary:
        //     An error that occurs when a concurrency failure is encountered by the store.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError ConcurrencyFailure() => new IdentityError { Code = nameof(ConcurrencyFailure), Description = LocalizedText.ConcurrencyFailure };
        //
        // Summary:
        //     An error that occurs when a password mismatch is encountered.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordMismatch() => new IdentityError { Code = nameof(PasswordMismatch), Description = LocalizedText.PasswordMismatch };
        //
        // Summary:
        //     An error that occurs when an invalid token is encountered.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError InvalidToken() => new IdentityError { Code = nameof(InvalidToken), Description = LocalizedText.InvalidToken };
        //
        // Summary:
        //     An error that occurs when recovery code redemption is encountered.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError RecoveryCodeRedemptionFailed() => new IdentityError { Code = nameof(RecoveryCodeRedemptionFailed), Description = LocalizedText.RecoveryCodeRedemptionFailed };
        //
        // Summary:
        //     An error that occurs when an external login is already associated with the user.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError LoginAlreadyAssociated() => new IdentityError { Code = nameof(LoginAlreadyAssociated), Description = LocalizedText.LoginAlreadyAssociated };
        //
        // Summary:
        //     An error that occurs when a user name is invalid.
        //
        // Parameters:
        //   userName:
        //     The user name that is invalid.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError InvalidUserName(string userName) => new IdentityError { Code = nameof(InvalidUserName), Description = FormatInvalidUserName(userName) };
        //
        // Summary:
        //     An error that occurs when an invalid email address is encountered.
        //
        // Parameters:
        //   email:
        //     The email that is invalid.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError InvalidEmail(string email) => new IdentityError { Code = nameof(InvalidEmail), Description = FormatInvalidEmail(email) };
        //
        // Summary:
        //     An error that occurs when a user name is already in use.
        //
        // Parameters:
        //   userName:
        //     The user name that is a duplicate.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError DuplicateUserName(string userName) => new IdentityError { Code = nameof(DuplicateUserName), Description = FormatDuplicateUserName(userName) };
        //
        // Summary:
        //     An error that occurs when an email address is already in use.
        //
        // Parameters:
        //   email:
        //     The email that is a duplicate.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError DuplicateEmail(string email) => new IdentityError { Code = nameof(DuplicateEmail), Description = FormatDuplicateEmail(email) };
        //
        // Summary:
        //     An error that occurs when a role name is invalid.
        //
        // Parameters:
        //   role:
        //     The invalid role.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError InvalidRoleName(string role) => new IdentityError { Code = nameof(InvalidRoleName), Description = FormatInvalidRoleName(role) };
        //
        // Summary:
        //     An error that occurs when a role name is already in use.
        //
        // Parameters:
        //   role:
        //     The duplicate role.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError DuplicateRoleName(string role) => new IdentityError { Code = nameof(DuplicateRoleName), Description = FormatDuplicateRoleName(role) };
        //
        // Summary:
        //     An error that occurs when a user already has a password.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError UserAlreadyHasPassword() => new IdentityError { Code = nameof(UserAlreadyHasPassword), Description = LocalizedText.UserAlreadyHasPassword };
        //
        // Summary:
        //     An error that occurs when user lockout is not enabled.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError UserLockoutNotEnabled() => new IdentityError { Code = nameof(UserLockoutNotEnabled), Description = LocalizedText.UserLockoutNotEnabled };
        //
        // Summary:
        //     An error that occurs when a user is already in a specified role.
        //
        // Parameters:
        //   role:
        //     The duplicate role.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError UserAlreadyInRole(string role) => new IdentityError { Code = nameof(UserAlreadyInRole), Description = FormatUserAlreadyInRole(role) };
        //
        // Summary:
        //     An error that occurs when a user is not in an expected role.
        //
        // Parameters:
        //   role:
        //     The role the user is not in.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError UserNotInRole(string role) => new IdentityError { Code = nameof(UserNotInRole), Description = FormatUserNotInRole(role) };
        //
        // Summary:
        //     An error that occurs when a password does not meet minimum length requirements.
        //
        // Parameters:
        //   length:
        //     The length the password must be at a minimum.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordTooShort(int length) => new IdentityError { Code = nameof(PasswordTooShort), Description = FormatPasswordTooShort(length) };
        //
        // Summary:
        //     An error that occurs when a password does not have enough unique characters.
        //
        // Parameters:
        //   uniqueChars:
        //     The minimum number of unique characters for a password.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordRequiresUniqueChars(int uniqueChars) => new IdentityError { Code = nameof(PasswordRequiresUniqueChars), Description = FormatPasswordRequiresUniqueChars(uniqueChars) };
        //
        // Summary:
        //     An error that occurs when a password does not contain a non alphanumeric character.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordRequiresNonAlphanumeric() => new IdentityError { Code = nameof(PasswordRequiresNonAlphanumeric), Description = LocalizedText.PasswordRequiresNonAlphanumeric };
        //
        // Summary:
        //     An error that occurs when a password does not contain a digit character.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordRequiresDigit() => new IdentityError { Code = nameof(PasswordRequiresDigit), Description = LocalizedText.PasswordRequiresDigit };
        //
        // Summary:
        //     An error that occurs when a password does not contain a lower case character.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordRequiresLower() => new IdentityError { Code = nameof(PasswordRequiresLower), Description = LocalizedText.PasswordRequiresLower };
        //
        // Summary:
        //     An error that occurs when a password does not contain any upper case character.
        //
        // Returns:
        //     An IdentityError instance that represents the error.
        public override IdentityError PasswordRequiresUpper() => new IdentityError { Code = nameof(PasswordRequiresUpper), Description = LocalizedText.PasswordRequiresUpper };

        /// <summary>
        /// Fills placeholder {0} of the resource with the argument, using the current UI request
        /// culture. A resource without {0} drops the value, and one with a higher index throws
        /// FormatException.
        /// </summary>
        internal static string FormatDuplicateEmail(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.DuplicateEmail, p0);

        internal static string FormatDuplicateRoleName(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.DuplicateRoleName, p0);

        internal static string FormatDuplicateUserName(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.DuplicateUserName, p0);

        internal static string FormatInvalidEmail(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.InvalidEmail, p0);

        internal static string FormatInvalidRoleName(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.InvalidRoleName, p0);

        internal static string FormatInvalidUserName(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.InvalidUserName, p0);

        /// <summary>
        /// Takes object so the int length and the string arguments share one pattern.
        /// </summary>
        internal static string FormatPasswordTooShort(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.PasswordTooShort, p0);

        internal static string FormatUserAlreadyInRole(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.UserAlreadyInRole, p0);

        internal static string FormatUserNotInRole(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.UserNotInRole, p0);

        internal static string FormatPasswordRequiresUniqueChars(object p0) => string.Format(CultureInfo.CurrentCulture, LocalizedText.PasswordRequiresUniqueChars, p0);
    }
}
