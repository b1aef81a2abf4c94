using System.Security.Cryptography;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Makes and checks the access tokens of the current domain. Tokens are random letters and
    /// digits, so they can stand in a URL as they are.
    /// </summary>
    public class TokenControl
    {
        private const int TOKEN_LENGTH = 32;
        private const string TOKEN_ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private readonly Domain domain;

        public TokenControl(Domain domain)
        {
            this.domain = domain;
        }

        /// <summary>
        /// A new token value that no access token of the domain has yet.
        /// </summary>
        public string GenerateUniqueAccessToken()
        {
            using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID));
            db.IncludeDeleted = true;

            string token;
            do
            {
                token = RandomNumberGenerator.GetString(TOKEN_ALPHABET, TOKEN_LENGTH);
            }
            while (db.AccessTokens.Any(m => m.Token == token));

            return token;
        }

        /// <summary>
        /// A new, unsaved access token with the role of the BraviTra client; callers that need
        /// another role set it. Its scope is filled in by the context it is saved with.
        /// </summary>
        public AccessToken GenerateAccessToken(CoreDbContext db, string url = null)
        {
            return new AccessToken
            {
                ID = Guid.NewGuid(),
                Token = GenerateUniqueAccessToken(),
                URL = url,
                RoleId = FixedRoleProvider.Instance.BraviTraClientRole.ID,
            };
        }

        /// <summary>
        /// The program's full-access context of the domain, kept to the caller's customer and
        /// facility: only internal access may change access tokens, so the actions that make and
        /// keep them save through it.
        /// </summary>
        public CoreDbContext GetTokenContext(QualaNor.Authentication.IAuthContext caller)
        {
            var access = AuthContext.GetFullDomainAccess(domain.ID);
            (access.CustomerId, access.FacilityId) = (caller.CustomerId, caller.FacilityId);
            return new CoreDbContext(access);
        }

        /// <summary>
        /// The access token with this value; throws UnauthorizedAccessException when it is missing,
        /// unknown or expired.
        /// </summary>
        public AccessToken ValidateToken(string token)
        {
            using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID));
            return db.ValidateToken(token);
        }
    }
}
