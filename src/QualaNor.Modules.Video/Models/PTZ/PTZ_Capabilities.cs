namespace QualaNor.Modules.Video.Models.PTZ;

/// <summary>
/// Represents the capabilities of a PTZ (Pan-Tilt-Zoom) camera.
/// </summary>
public class PTZ_Capabilities
{
    /// <summary>
    /// Pan and tilt are reported together as one capability, separate from zoom.
    /// </summary>
    public bool CanPanTilt { get; set; }
    public bool CanZoom { get; set; }
}
