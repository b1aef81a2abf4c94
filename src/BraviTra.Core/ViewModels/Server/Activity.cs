using System.Runtime.CompilerServices;
using Sylenix.CS.Models;
using Newtonsoft.Json;
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.Rpc1000;
using QualaNor.SensorTypes.Wam500;

namespace BraviTra.Core.ViewModels.Server;

/// <summary>
/// Activity that people are issued sensors under, carrying dose limits, sensor settings, an
/// optional rwp file and its issue and return prompts.
/// </summary>
public class Activity : ScopeManagedEntity
{
    private string name;
    private string activityCode;
    private bool isEnabled;
    private Guid assetTypeId;
    private SensorSettings sensorSettings;
    private Guid? sensorSettingsId;
    private Guid? zoneId;
    private DateTimeOffset? startDate;
    private DateTimeOffset? endDate;
    private DoseProfileConfiguration doseProfileConfiguration;
    private double? hp10DoseLimit;
    private double? hp07DoseLimit;
    private byte[] rwpFileContents;
    private string rwpFileName;
    private GuiObservableCollection<IssueReturnPrompt> issueReturnPrompts;

    public Activity()
    {
        // Starts with an empty prompt collection so callers can add prompts without a null check.
        issueReturnPrompts = new GuiObservableCollection<IssueReturnPrompt>();
    }

    public string Name { get => name; set => SetProperty(ref name, value); }
    public string ActivityCode { get => activityCode; set => SetProperty(ref activityCode, value); }
    public bool IsEnabled { get => isEnabled; set => SetProperty(ref isEnabled, value); }
    /// <summary>
    /// Ignored because this type does not implement AssetType
    /// </summary>
    [JsonIgnore]
    public SensorType SensorType => Sensor.SUPPORTED_SENSOR_TYPES.FirstOrDefault(m => m.ID == AssetTypeId);
    public Guid AssetTypeId { get => assetTypeId; set => SetProperty(ref assetTypeId, value); }
    public SensorSettings SensorSettings { get => sensorSettings; set => SetProperty(ref sensorSettings, value); }
    /// <summary>
    /// Deprecated in favour of the SensorSettings property.
    /// </summary>
    public Guid? SensorSettingsId { get => sensorSettingsId; set => SetProperty(ref sensorSettingsId, value); }
    /// <summary>
    /// Deprecated in favour of the Zones navigation property which links activity to zone child table.
    /// </summary>
    public Guid? ZoneId { get => zoneId; set => SetProperty(ref zoneId, value); }
    public DateTimeOffset? StartDate { get => startDate; set => SetProperty(ref startDate, value); }
    public DateTimeOffset? EndDate { get => endDate; set => SetProperty(ref endDate, value); }
    public DoseProfileConfiguration DoseProfileConfiguration { get => doseProfileConfiguration; set => SetProperty(ref doseProfileConfiguration, value); }
    public double? Hp10DoseLimit { get => hp10DoseLimit; set => SetProperty(ref hp10DoseLimit, value); }
    public double? Hp07DoseLimit { get => hp07DoseLimit; set => SetProperty(ref hp07DoseLimit, value); }
    /// <summary>
    /// The contents of the .rwp file associated with this activity
    /// </summary>
    /// <remarks>
    /// Using Newtonsoft's JsonIgnore attribute because the raw file contents are unreadable
    /// </remarks>
    [JsonIgnore]
    public byte[] RwpFileContents { get => rwpFileContents; set => SetProperty(ref rwpFileContents, value); }
    /// <summary>
    /// The File name of the associated .rwp file without the .rwp extension
    /// </summary>
    public string RwpFileName { get => rwpFileName; set => SetProperty(ref rwpFileName, value); }
    /// <summary>
    /// If this instance of <see cref="Activity"/> has a rwp file.
    /// </summary>
    public bool HasRwpFile => !string.IsNullOrEmpty(RwpFileName);
    /// <summary>
    /// All of the issue reason prompts that an activity uses
    /// </summary>
    public GuiObservableCollection<IssueReturnPrompt> IssueReturnPrompts { get => issueReturnPrompts; set => SetProperty(ref issueReturnPrompts, value); }

    public override string ToString() => Name;

    /// <summary>
    /// SensorType and HasRwpFile are computed properties, so their change notifications are raised
    /// here when the values they depend on change.
    /// </summary>
    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
    {
        base.SendPropertyChanged(propertyName);

        if (propertyName == nameof(AssetTypeId))
        {
            // SensorType is derived from AssetTypeId and has no setter to raise its own
            // notification.
            SendPropertyChanged(nameof(SensorType));
        }

        if (propertyName == nameof(RwpFileName))
        {
            // HasRwpFile depends only on RwpFileName, not on RwpFileContents, so clearing the
            // contents alone does not change it.
            SendPropertyChanged(nameof(HasRwpFile));
        }
    }
}
