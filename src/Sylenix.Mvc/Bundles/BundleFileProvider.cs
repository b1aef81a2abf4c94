/*
 * Maps each bundle's output path to its input paths, read on the first lookup from
 * bundleconfig.json at the provider root and in each top-level folder. Paths from a folder's
 * config are prefixed with that folder name. Normalizing turns backslashes into slashes and drops
 * leading tildes and slashes, and keys compare without regard to case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json.Linq;

namespace Sylenix.Mvc.Bundles
{
    /// <summary>
    /// Reads the bundles from the bundleconfig.json files (entries with outputFileName and
    /// inputFiles) found at the root of the file provider and of its top-level folders.
    /// </summary>
    public class BundleFileProvider : IBundleProvider
    {
        private const string ConfigFileName = "bundleconfig.json";
        private readonly Lazy<Dictionary<string, string[]>> bundles;

        public BundleFileProvider(IFileProvider fileProvider)
        {
            // Lazy defers the file reads to the first GetInputFiles call, and in its default
            // thread-safety mode Load runs once.
            bundles = new Lazy<Dictionary<string, string[]>>(() => Load(fileProvider));
        }

        /// <summary>
        /// An unknown output gives null, which BundleHtmlHelper takes as a cue to render the output
        /// file.
        /// </summary>
        public IReadOnlyList<string> GetInputFiles(string outputFileName)
            => bundles.Value.TryGetValue(Normalize(outputFileName), out var inputFiles) ? inputFiles : null;

        private static Dictionary<string, string[]> Load(IFileProvider fileProvider)
        {
            var result = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            var folders = new[] { string.Empty }
                .Concat(fileProvider.GetDirectoryContents(string.Empty).Where(m => m.IsDirectory).Select(m => m.Name + "/"));

            foreach (var folder in folders)
            {
                var file = fileProvider.GetFileInfo(folder + ConfigFileName);
                if (!file.Exists)
                    continue;

                using var reader = new StreamReader(file.CreateReadStream());
                foreach (var bundle in JArray.Parse(reader.ReadToEnd()))
                {
                    var output = folder + (string)bundle["outputFileName"];
                    var inputs = bundle["inputFiles"]?.Select(m => folder + (string)m).ToArray() ?? [];
                    // A later entry with the same normalized output replaces an earlier one; for
                    // example output "site.min.js" in folder "js/" gets the key "js/site.min.js".
                    result[Normalize(output)] = inputs.Select(Normalize).ToArray();
                }
            }

            return result;
        }

        private static string Normalize(string path) => path.Replace('\\', '/').TrimStart('~', '/');
    }
}
