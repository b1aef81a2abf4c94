/*
 * Holds one auth context. Once a non-null value is stored, any further assignment throws.
 */
using QualaNor.Authentication;
using System;

namespace QualaNor.Core.Authentication;

public class AuthContextAccessor : IAuthContextAccessor
{
    private IAuthContext authContext;

    public IAuthContext AuthContext
    {
        get => authContext;
        // Assigning null while nothing is set leaves it unset, so a later assignment still
        // succeeds.
        set
        {
            if (authContext != null)
                throw new InvalidOperationException("AuthContext has already been set. It cannot be changed once set.");

            authContext = value;
        }
    }
}
