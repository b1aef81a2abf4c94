namespace QualaNor.Core.Authentication;

/// <summary>
/// Fills the fixed roles' capabilities before they are seeded.
/// </summary>
public interface IFixedRoleCapabilityConfig
{
    void ConfigureCapabilities(FixedRoleProvider fixedRoleProvider);
}
