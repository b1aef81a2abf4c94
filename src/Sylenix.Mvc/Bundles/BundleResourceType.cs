namespace Sylenix.Mvc.Bundles
{
    /// <summary>
    /// Which files a bundle tag renders: <see cref="Script"/> the bundle's sources in development and
    /// its output otherwise, <see cref="Debug"/> always the sources, <see cref="Release"/> always the output.
    /// </summary>
    public enum BundleResourceType
    {
        Script,
        Debug,
        Release
    }
}
