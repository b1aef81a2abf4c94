/*
 * Exposes a package's display name, name and version.
 */
using System;

namespace QualaNor.Client.Shared.Interfaces
{
    public interface IPackageInformationService
    {
        string DisplayName { get; }
        string Name { get; }
        Version Version { get; }
    }
}
