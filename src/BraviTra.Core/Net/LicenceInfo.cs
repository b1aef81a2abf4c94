using System;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.Net;

/// <summary>
/// All of the custom customisations
/// </summary>
public class LicenceInfo
{
    public bool ShowProductBranding { get; set; }
    public bool IsTelemetryEnabled { get; set; }
    public bool IsDemoModeSupported { get; set; }
    public string LicensedTo { get; set; }
    public string BraviTraOnboardingUrl { get; set; }

    /// <summary>
    /// Unique name for the client, to help when there is more than one backend instance.
    /// </summary>
    public string HostSystemName { get; set; }
    public string[] Themes { get; set; }
    /// <summary>
    /// The set of sensor types this licence allows.
    /// </summary>
    public string[] LimitToSensorTypes { get; set; }

    /// <summary>
    /// Entries are trimmed and parsed case-insensitively, and unknown names are dropped silently;
    /// for example " dark , Bogus" yields only Dark if Dark is a Theme member. A null Themes gives
    /// an empty sequence.
    /// </summary>
    public IEnumerable<Theme> GetAvailableThemes() => Themes?.Select(m => Enum.TryParse(m.Trim(), true, out Theme theme) ? (Theme?)theme : null).Where(m => m.HasValue).Select(m => m.Value) ?? [];
}
