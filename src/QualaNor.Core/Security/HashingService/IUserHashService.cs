/*
 * Hashes an input for a User and verifies an input for that user, returning ASP.NET Core
 * Identity's PasswordVerificationResult.
 */
using Microsoft.AspNetCore.Identity;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Security.HashingService;
public interface IUserHashService
{
    string GenerateHash(User user, string input);
    PasswordVerificationResult VerifyHash(User user, string input);
}
