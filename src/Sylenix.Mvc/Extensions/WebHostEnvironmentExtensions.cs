using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.Mvc.Extensions
{
    public static class WebHostEnvironmentExtensions
    {
        /// <summary>
        /// Builds the file providers for this library and for the given assemblies.
        /// In development, a directory next to the content root named after the assembly is used when it exists;
        /// otherwise the resources embedded in the assembly are used.
        /// The base name of an assembly is the first of baseNames that its full name starts with (case insensitive).
        /// </summary>
        /// <param name="env">The hosting environment.</param>
        /// <param name="baseNames">The base namespaces to strip from the assembly names.</param>
        /// <param name="assemblies">The assemblies that hold views and other resources.</param>
        /// <returns>The file providers, this library's first.</returns>
        public static IReadOnlyCollection<IFileProvider> GetFileProviders(this IWebHostEnvironment env, string[] baseNames, params Assembly[] assemblies)
        {
            var fileProviders = new List<IFileProvider>();

            var currentDirectoryInfo = new DirectoryInfo(env.ContentRootPath);
            var parentDirectoryInfo = currentDirectoryInfo.Parent ?? throw new InvalidOperationException("ContentRootPath must have a parent directory.");
            // The library's sources are looked for next to the content root. For a content root of
            // /src/Site this is /src/Sylenix.Mvc.
            var viewmodelDir = Path.Combine(parentDirectoryInfo.FullName, "Sylenix.Mvc");

            // Only development reads files from disk. Other environments, and a missing folder,
            // fall back to the embedded resources.
            IFileProvider fileProvider = env.IsDevelopment() && Directory.Exists(viewmodelDir)
                ? new PhysicalFileProvider(viewmodelDir) :
                    new EmbeddedFileProvider(typeof(SinglePageApplication).GetTypeInfo().Assembly, "Sylenix.Mvc");
            // This provider goes first, ahead of every assembly's provider.
            fileProviders.Add(fileProvider);

            foreach (var asm in assemblies)
            {
                var assemblyName = asm.GetName().Name ?? throw new InvalidOperationException($"Assembly name cannot be null. (assembly: {asm})");
                var assemblyFullName = asm.FullName ?? throw new InvalidOperationException($"Assembly full name cannot be null. (assembly: {asm})");
                var currentAssemblyDir = Path.Combine(parentDirectoryInfo.FullName, assemblyName);

                // The match uses the full name, but the stripping uses the simple name. The first
                // matching entry wins, so longer base names must come before their prefixes. For
                // example, "Sylenix.Admin" with base name "Sylenix" gives "Admin". Replace removes
                // every occurrence, not only the leading one.
                var baseName = baseNames.FirstOrDefault(m => assemblyFullName.StartsWith(m, StringComparison.OrdinalIgnoreCase));
                var assemblyProvider = env.IsDevelopment() && Directory.Exists(currentAssemblyDir) ?
                    new DebugSourcesProvider(currentAssemblyDir, assemblyName.Replace(baseName ?? string.Empty, "").TrimStart('.')) :
                        new EmbeddedFileProvider(asm, baseName) as IFileProvider;

                fileProviders.Add(assemblyProvider);
            }

            return fileProviders;
        }
    }
}
