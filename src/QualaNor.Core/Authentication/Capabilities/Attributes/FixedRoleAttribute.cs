using System;

namespace QualaNor.Core.Authentication.Capabilities.Attributes;

/// <summary>
/// Gives the capability to the fixed role with this ID (see FixedRoleProvider).
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public class FixedRoleAttribute : Attribute
{
    public FixedRoleAttribute(string fixedRoleId)
    {
        FixedRoleId = fixedRoleId;
    }

    public string FixedRoleId { get; }
}
