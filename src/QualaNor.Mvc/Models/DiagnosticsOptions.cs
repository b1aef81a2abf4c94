/*
 * Holds the Diagnostics section name and one route-manifest exposure flag.
 */
namespace QualaNor.Mvc.Models;

public class DiagnosticsOptions
{
    public const string OptionsName = "Diagnostics";

    public bool ExposeRouteManifest { get; set; }
}
