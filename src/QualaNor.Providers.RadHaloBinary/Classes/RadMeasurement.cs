/*
 * One background or foreground measurement: spectrum text, live and real time in seconds, and
 * counts from three detectors, plus dose rate and position for the foreground one.
 */
using System;

namespace QualaNor.Providers.RadHaloBinary.Classes;
public class RadMeasurement
{
    public bool IsForeground { get; set; }
    public string MeasurementClassCode { get; set; }
    public int ChannelCount { get; set; }
    public string ChannelData { get; set; }
    public float LiveTime { get; set; }
    public DateTime Start { get; set; }
    public float RealTimeDuration { get; set; }
    public float NeutronCounts { get; set; }
    public float McaCounts { get; set; }
    public float GammaCounts { get; set; }
    public float DoseRate { get; set; }
    /// <summary>
    /// N42Generator writes the position only when latitude, longitude and altitude are all non-NaN,
    /// so a NaN marks a missing fix.
    /// </summary>
    public float Latitude { get; set; }
    public float Longitude { get; set; }
    public float Altitude { get; set; }
}
