using Microsoft.AspNetCore.Identity;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Security.HashingService;

public class UserHashService : IUserHashService
{
    private IPasswordHasher<User> passwordHasher;

    public UserHashService(IPasswordHasher<User> passwordHasher)
    {
        this.passwordHasher = passwordHasher;
    }

    #region PIN Codes

    /// <summary>
    /// Hashes the string using the configured password hasher.
    /// </summary>
    /// <param name="user">User the hash belongs to.</param>
    /// <param name="input">Input</param>
    public string GenerateHash(User user, string input)
    {
        // The returned string embeds its own salt and format marker, so it can be stored in
        // PinSaltHash as is.
        return passwordHasher.HashPassword(user, input);
    }

    /// <summary>
    /// Verifies the string using the configured password hasher.
    /// </summary>
    /// <param name="user">User whose stored PIN hash is used.</param>
    /// <param name="input">PIN code that will be verified with the current hashed PIN code.</param>
    /// <returns>The verification result as an enum.</returns>
    public PasswordVerificationResult VerifyHash(User user, string input)
    {
        // Verification always reads PinSaltHash, so a user without a stored PIN hash cannot be
        // checked.
        return passwordHasher.VerifyHashedPassword(user, user.PinSaltHash, input);
    }

    #endregion
}
