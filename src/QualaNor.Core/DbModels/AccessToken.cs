using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.AccessToken), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.AccessTokens), typeof(LocalizedText))]
    public class AccessToken : ScopeManagedEntity, IValidatableEntity
    {
        /// <summary>
        /// The access token that is used by incoming requests.
        /// </summary>
        [Display(nameof(LocalizedText.AccessToken_Token), typeof(LocalizedText))]
        public string Token { get; set; }

        /// <summary>
        /// A friendly name for the access token.
        /// </summary>
        [Display(nameof(LocalizedText.AccessToken_Name), typeof(LocalizedText))]
        public string Name { get; set; }

        /// <summary>
        /// The target URL to send notifications to.
        /// </summary>
        [Display(nameof(LocalizedText.AccessToken_URL), typeof(LocalizedText))]
        public string URL { get; set; }

        /// <summary>
        /// The UTC expiry date for the access token.
        /// </summary>
        [Display(nameof(LocalizedText.AccessToken_DateExpires), typeof(LocalizedText))]
        public DateTimeOffset? DateExpires { get; set; }

        /// <summary>
        /// The last date the access token was used.
        /// </summary>
        [Display(nameof(LocalizedText.AccessToken_LastUsed), typeof(LocalizedText))]
        public DateTimeOffset? LastUsed { get; set; }

        /// <summary>
        /// The specific host name (not URL) the token is restricted to.
        /// </summary>
        public string SourceAddress { get; set; }

        [JsonIgnore]
        public virtual Role Role { get; set; }

        public Guid RoleId { get; set; }

        /// <summary>
        /// A human-readable description of this token.
        /// </summary>
        public override string ToString()
        {
            // The token value itself is left out of this text, so it can be written out freely.
            return $"{Name}";
        }

        /// <summary>
        /// Name, token and role are all required; the first missing one determines the exception
        /// raised.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.AccessToken_Exception_AccessTokensNeedName);
            }

            if (string.IsNullOrWhiteSpace(Token))
            {
                throw new ValidationException(LocalizedText.AccessToken_Exception_AccessTokensNeedToken);
            }

            // An unset Guid means no role was chosen, since the role is a non-nullable foreign
            // key.
            if (RoleId == default)
            {
                throw new ValidationException(LocalizedText.AccessToken_Exception_RoleRequired);
            }
        }
    }
}
