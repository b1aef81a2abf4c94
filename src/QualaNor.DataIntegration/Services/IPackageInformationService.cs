/*
 * Declares read-only access to a package's display name, name and version.
 */
using System;

namespace QualaNor.DataIntegration.Services
{
    public interface IPackageInformationService
    {
        string DisplayName { get; }
        string Name { get; }
        Version Version { get; }
    }
}
