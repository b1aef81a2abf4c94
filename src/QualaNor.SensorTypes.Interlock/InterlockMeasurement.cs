namespace QualaNor.SensorTypes.Interlock
{
  using Sylenix.CS.Attributes;

  using QualaNor.Providers;
  using QualaNor.SensorTypes.Attributes;
  using Resources;

  /// <summary>
  /// The Measurement of values from a digital Interlock sensor type.
  /// </summary>
  public class InterlockMeasurement : Measurement
  {
    /// <summary>
    /// Gets or sets SafetyInA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyInA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyInA { get; set; }

    /// <summary>
    /// Gets or sets SafetyInB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyInB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyInB { get; set; }

    /// <summary>
    /// Gets or sets SafetyOutA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyOutA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyOutA { get; set; }

    /// <summary>
    /// Gets or sets SafetyOutB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyOutB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyOutB { get; set; }

    /// <summary>
    /// Gets or sets SafetyReturnA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyReturnA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyReturnA { get; set; }

    /// <summary>
    /// Gets or sets SafetyReturnB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyReturnB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyReturnB { get; set; }

    /// <summary>
    /// Gets or sets SafetyControlA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyControlA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyControlA { get; set; }

    /// <summary>
    /// Gets or sets SafetyControlB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyControlB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyControlB { get; set; }

    /// <summary>
    /// Gets or sets SafetyEStopInA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopInA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopInA { get; set; }

    /// <summary>
    /// Gets or sets SafetyEStopInB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopInB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopInB { get; set; }


    /// <summary>
    /// Gets or sets SafetyEStopOutA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopOutA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopOutA { get; set; }

    /// <summary>
    /// Gets or sets SafetyEStopOutB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopOutB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopOutB { get; set; }

    /// <summary>
    /// Gets or sets SafetyEStopReturnA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopReturnA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopReturnA { get; set; }

    /// <summary>
    /// Gets or sets SafetyEStopReturnB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SafetyEStopReturnB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool SafetyEstopReturnB { get; set; }

    /// <summary>
    /// Gets or sets PrearmInA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.PrearmInA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool PrearmInA { get; set; }

    /// <summary>
    /// Gets or sets PrearmInB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.PrearmInB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool PrearmInB { get; set; }

    /// <summary>
    /// Gets or sets PrearmReturnA
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.PrearmReturnA), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool PrearmReturnA { get; set; }

    /// <summary>
    /// Gets or sets PrearmReturnB
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.PrearmReturnB), typeof(LocalizedText))]
    [AlarmClassification(AlarmClassification.None)]
    public bool PrearmReturnB { get; set; }
  }
}
