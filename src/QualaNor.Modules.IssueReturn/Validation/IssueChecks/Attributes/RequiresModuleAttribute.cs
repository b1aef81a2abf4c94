using QualaNor.Core;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Attributes;

/// <summary>
/// Specifies that an <see cref="Helpers.Abstractions.IssueCheck"/> requires a specific module to function.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="RequiresModuleAttribute"/> class.
/// </remarks>
/// <param name="moduleRegistrationType">The type of the module registration that must be present.</param>
/// <exception cref="ArgumentNullException">Thrown when <paramref name="moduleRegistrationType"/> is null.</exception>
/// <exception cref="ArgumentException">Thrown when <paramref name="moduleRegistrationType"/> does not implement <see cref="IModuleRegistration"/>.</exception>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public sealed class RequiresModuleAttribute(Type moduleRegistrationType) : Attribute
{
    /// <summary>
    /// Gets the type of the module registration required by the issue check.
    /// </summary>
    public Type ModuleRegistrationType { get; } = ValidateModuleRegistrationType(moduleRegistrationType);

    /// <summary>
    /// Gets the module information for the required module.
    /// </summary>
    public Module GetModuleInfo()
    {
        // We can safely cast the activated instance to IModuleRegistration since ValidateModuleRegistrationType ensures it
        var moduleRegistration = (IModuleRegistration)Activator.CreateInstance(ModuleRegistrationType)!;
        // Each call creates a new registration instance, so the registration type needs a public
        // parameterless constructor or Activator throws.
        return moduleRegistration.ModuleInfo;
    }

    /// <summary>
    /// This runs once when the attribute is built, so a bad type fails at attribute construction
    /// rather than later when it is cast.
    /// </summary>
    private static Type ValidateModuleRegistrationType(Type moduleRegistrationType)
    {
        ArgumentNullException.ThrowIfNull(moduleRegistrationType);

        // Validate that it implements IModuleRegistration
        if (!typeof(IModuleRegistration).IsAssignableFrom(moduleRegistrationType))
        {
            // Rejecting the type here is what keeps the cast in GetModuleInfo from failing.
            throw new ArgumentException($"The type '{moduleRegistrationType}' must implement {nameof(IModuleRegistration)}.", nameof(moduleRegistrationType));
        }

        return moduleRegistrationType;
    }
}
