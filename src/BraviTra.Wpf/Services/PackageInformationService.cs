/*
 * Reads the product name, simple assembly name and version of the assembly that contains this
 * class, once at construction, and exposes them as read-only properties.
 */
using QualaNor.Client.Shared.Interfaces;
using System.Reflection;

namespace BraviTra.Wpf.Services
{
    public class PackageInformationService : IPackageInformationService
    {
        public PackageInformationService()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            AssemblyProductAttribute product = assembly.GetCustomAttribute<AssemblyProductAttribute>();

            // DisplayName stays null when the assembly carries no AssemblyProductAttribute.
            this.DisplayName = product?.Product;
            this.Name = assemblyName?.Name;
            this.Version = assemblyName?.Version;
        }

        public string DisplayName { get; private set; }
        public string Name { get; private set; }
        public System.Version Version { get; private set; }
    }
}
