/*
 * Holds a user id, an access type and an optional authority URI, and converts them to and from
 * claims. AsClaims writes Sid, a custom access-type claim, a Name built from type and id, and a
 * Uri claim when an authority is set; FromClaims reads them back. Id stays null unless both the
 * Sid and type claims parse, and IsAuthenticated depends only on Id.
 */
using Newtonsoft.Json;
using QualaNor.Authentication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;


namespace QualaNor.Core.Authentication
{
    public class AccessIdentity
    {
        /// <summary>
        /// Claim type used both to write and to read; changing it makes principals issued earlier
        /// lose their access type.
        /// </summary>
        const string ACCESSTYPECLAIM = "QualaNor.Core.Authentication.AccessIdentity.AccessType";
        public AccessIdentity() { }
        public AccessIdentity(Guid id, AccessType type, string authorty = null)
        {
            this.Id = id;
            this.Type = type;
            this.AuthorityUri = authorty;
        }
        public AccessIdentity(ClaimsPrincipal claims)
        {
            var identity = FromClaims(claims);
            this.Id = identity.Id;
            this.Type = identity.Type;
            this.AuthorityUri = identity.AuthorityUri;
        }

        public static AccessIdentity FromClaims(ClaimsPrincipal claims)
        {
            var payload = new AccessIdentity();
            var sidClaim = claims.FindFirst(ClaimTypes.Sid);
            var typeClaim = claims.FindFirst(ACCESSTYPECLAIM);
            var authorityClaim = claims.FindFirst(ClaimTypes.Uri);
            // If either claim is missing or fails to parse, Id stays null and Type keeps its
            // default, but the authority is still read.
            if (sidClaim != null && typeClaim != null &&
                Guid.TryParse(sidClaim.Value, out var id) &&
                Enum.TryParse<AccessType>(typeClaim.Value, out var type))
            {
                payload.Id = id;
                payload.Type = type;
            }
            payload.AuthorityUri = authorityClaim?.Value;
            return payload;
        }

        public IEnumerable<Claim> AsClaims()
        {
            // A null Id gives an empty Sid value, which FromClaims cannot parse back into an id.
            var value = this.Id.ToString();
            // The Name claim is the access-type name followed directly by the GUID text, with no
            // separator.
            var payload = new Claim[]{new Claim(ClaimTypes.Sid, value),
                                            new Claim(ACCESSTYPECLAIM, this.AuthenticationType),
                                            new Claim(ClaimTypes.Name, this.AuthenticationType.ToString() + value)};
            if (!string.IsNullOrEmpty(this.AuthorityUri))
            {
                payload = payload.Concat(new Claim[] { new Claim(ClaimTypes.Uri, this.AuthorityUri) }).ToArray();
            }
            return payload;
        }
        public Guid? Id { get; set; }

        public AccessType Type { get; set; }

        public string AuthorityUri { get; set; }

        /// <summary>
        /// Excluded from JSON so only Type is serialized; an unparseable value in the setter leaves
        /// Type unchanged.
        /// </summary>
        [JsonIgnore]
        public string AuthenticationType
        {
            get
            {
                return this.Type.ToString();
            }
            set
            {
                if (Enum.TryParse<AccessType>(value, out var type))
                {
                    Type = type;
                }
            }
        }

        /// <summary>
        /// True exactly when Id has a value, which after FromClaims means both the Sid and type
        /// claims parsed.
        /// </summary>
        [JsonIgnore]
        public bool IsAuthenticated { get { return Id.HasValue; } }
    }
}
