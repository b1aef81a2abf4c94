/*
 * Holds a claims principal that only code in its own assembly can assign.
 */
using System.Security.Claims;

namespace QualaNor.Core.Authentication;

public class ClaimsPrincipalAccessor
{
    public ClaimsPrincipal ClaimsPrincipal { get; internal set; }
}
