using QualaNor.Authentication;

namespace QualaNor.Core.Authentication;

/// <summary>
/// Holds the auth context of a service scope.
/// </summary>
public interface IAuthContextAccessor
{
    IAuthContext AuthContext { get; set; }
}
