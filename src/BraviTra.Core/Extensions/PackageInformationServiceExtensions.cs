namespace BraviTra.Core.Extensions
{
    using QualaNor.Client.Shared.Interfaces;

    public static class PackageInformationServiceExtensions
    {
        /// <summary>
        /// Gets the current application name and version (ex. BraviTra Egress v1.0.0).
        /// </summary>
        public static string GetApplicationNameAndVersion( this IPackageInformationService packageInfo )
        {
            // The "v" prefix is added here, so Version should hold only the number.
            return $"{packageInfo.DisplayName} v{packageInfo.Version}";
        }
    }
}
