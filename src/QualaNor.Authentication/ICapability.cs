/*
 * Names a capability, with display text and a description for it.
 */
namespace QualaNor.Authentication {
    public interface ICapability {
        string DisplayName { get; }
        string Description { get; }
        string Name { get; }
    }
}
