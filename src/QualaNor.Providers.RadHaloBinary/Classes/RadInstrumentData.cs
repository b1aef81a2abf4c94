/*
 * Gathers everything one N42 document is built from: the document id and time, the instrument's
 * identity and settings, three characteristic groups, the background and foreground measurements,
 * and the analysis results.
 */
using System;

namespace QualaNor.Providers.RadHaloBinary.Classes;
public class RadInstrumentData
{
    public string UUID { get; set; }
    public DateTime Timestamp { get; set; }

    public UInt32 DeviceId { get; set; }
    /// <summary>
    /// N42Generator writes one model name when this is 1 and the other name for every other value.
    /// </summary>
    public byte InstrumentModel { get; set; }
    public string Description { get; set; }
    public string SoftwareVersion { get; set; }
    public byte AlarmState { get; set; }
    public float DoseRateLimit { get; set; }

    public CharacteristicGroup RadiologicalStateGroup { get; set; }
    public CharacteristicGroup StateOfHealthGroup { get; set; }
    public CharacteristicGroup OperationalStateGroup { get; set; }

    public RadMeasurement BackgroundCountData { get; set; }
    public RadMeasurement ForegroundCountData { get; set; }
    public AnalysisResults AnalysisResults { get; set; }
}
