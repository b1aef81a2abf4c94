using System.Collections.Generic;

namespace Sylenix.Mvc.Bundles
{
    /// <summary>
    /// Knows the bundles: which source files make up the bundle written to an output file.
    /// </summary>
    public interface IBundleProvider
    {
        /// <summary>
        /// The source files of the bundle whose output is <paramref name="outputFileName"/>, or null
        /// when no bundle writes that file.
        /// </summary>
        IReadOnlyList<string> GetInputFiles(string outputFileName);
    }
}
