namespace TimeZoneConverter;

/// <summary>
///     Instructs TZConvert on how to handle soft-deprecated IANA links.
/// </summary>
public enum LinkResolution
{
    /// <summary>
    ///     If an IANA link is deprecated, return its target.
    /// </summary>
    Default,

    /// <summary>
    ///     Try to resolve a "canonical" zone name; most/all deprecated IANA
    ///     names will be converted to their currently used aliases.
    /// </summary>
    Canonical,

    /// <summary>
    ///     Try to resolve the original zone name; most/all new or renamed IANA
    ///     names will be converted to the original names used in TZDB 2022b.
    /// </summary>
    Original
}
