using Newtonsoft.Json;
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes;

namespace BraviTra.Core.ViewModels.Server;
/// <summary>
/// The underlying view model for issue and returns on the bravitra location servers
/// </summary>
public class IssueReturnRecord : ScopeManagedEntity
{
    /// <summary>
    /// The UTC date and time that this asset was issued
    /// </summary>
    private DateTimeOffset? dateIssued;
    /// <summary>
    /// The UTC date and time that this asset was returned
    /// </summary>
    private DateTimeOffset? dateReturned;
    /// <summary>
    /// Whether or not this issue or return was performed manually, rather then the asset being scanned
    /// </summary>
    private bool isManual;
    /// <summary>
    /// Whether or not this issue or return was marked as a transfer from another zone or as a transfer to another zone
    /// </summary>
    private bool isTransfer;
    /// <summary>
    /// Whether or not this issue or return record is a task transfer
    /// </summary>
    private bool isTaskTransfer;
    /// <summary>
    /// Specifies the type of record this represents (issue or return)
    /// </summary>
    private IssueReturnRecordType type;
    /// <summary>
    /// The reason for issue or return
    /// </summary>
    /// <remarks>
    /// May be unset when <see cref="IsManual"/> is <c>false</c>
    /// </remarks>
    private string reason;
    /// <summary>
    /// Approval state of this issue or return.
    /// </summary>
    private ApprovalStatus approvalStatus;
    /// <summary>
    /// Store an int value which represents the batch in which the approval needs to take place
    /// There is no simple tag like mechanism for this so this is an alternative method allowing fine grained
    /// control and "batching" of the approvals.
    /// </summary>
    private int approvalBatchNo;
    /// <summary>
    /// Not serialized, so only UserId crosses the wire.
    /// </summary>
    private User user;
    /// <summary>
    /// Deprecated
    /// </summary>
    private Guid? userId;
    /// <summary>
    /// Deprecated and never serialized; Asset replaces it.
    /// </summary>
    private Sensor sensor;
    private Asset asset;
    /// <summary>
    /// Deprecated in favor of asset
    /// </summary>
    private Guid assetId;
    /// <summary>
    /// Issue measurement, paired with IssueResultId as its key.
    /// </summary>
    private IEpdResult issueResult;
    private Guid? issueResultId;
    private IEpdResult returnResult;
    private Guid? returnResultId;
    /// <summary>
    /// Zone and the two kiosk zones are serialized only by their ids; the navigation properties are
    /// ignored in JSON.
    /// </summary>
    private Zone zone;
    private Guid? zoneId;
    /// <summary>
    /// Kiosk zones can differ from Zone when a person scans in at one zone and is issued or
    /// returned from another.
    /// </summary>
    private Zone kioskIssueZone;
    private Guid? kioskIssueZoneId;
    private Zone kioskReturnZone;
    private Guid? kioskReturnZoneId;
    /// <summary>
    /// Serialized only by ActivityId; Activity itself is ignored in JSON.
    /// </summary>
    private Activity activity;
    private Guid? activityId;

    /// <summary>
    /// Both dates are nullable; a record for an asset still out has no return date.
    /// </summary>
    public DateTimeOffset? DateIssued { get => dateIssued; set => SetProperty(ref dateIssued, value); }
    public DateTimeOffset? DateReturned { get => dateReturned; set => SetProperty(ref dateReturned, value); }
    public bool IsManual { get => isManual; set => SetProperty(ref isManual, value); }
    public bool IsTransfer { get => isTransfer; set => SetProperty(ref isTransfer, value); }
    public bool IsTaskTransfer { get => isTaskTransfer; set => SetProperty(ref isTaskTransfer, value); }
    public IssueReturnRecordType Type { get => type; set => SetProperty(ref type, value); }
    public string Reason { get => reason; set => SetProperty(ref reason, value); }
    public ApprovalStatus ApprovalStatus { get => approvalStatus; set => SetProperty(ref approvalStatus, value); }
    /// <summary>
    /// Records with the same batch number are approved together.
    /// </summary>
    public int ApprovalBatchNo { get => approvalBatchNo; set => SetProperty(ref approvalBatchNo, value); }

    /// <summary>
    /// The user that performed the issue, return or transfer
    /// </summary>
    /// <remarks>
    /// Ignored to remove a foreign key constraint between <see cref="IssueReturnRecord"/> and <see cref="User"/>.
    /// </remarks>
    [JsonIgnore]
    public User User { get => user; set => SetProperty(ref user, value); }

    /// <summary>
    /// Foreign key reference for <see cref="User"/>
    /// </summary>
    public Guid? UserId { get => userId; set => SetProperty(ref userId, value); }

    /// <summary>
    /// (Deprecated) The sensor that performed the issue/return/transfer
    /// </summary>
    /// <remarks>
    /// Ignored to remove a foreign key constraint between <see cref="IssueReturnRecord"/> and <see cref="Sensor"/>.
    /// </remarks>
    [JsonIgnore]
    public Sensor Sensor { get => sensor; set => SetProperty(ref sensor, value); }
    /// <summary>
    /// Foreign key reference for <see cref="Asset"/>
    /// </summary>
    public Guid AssetId { get => assetId; set => SetProperty(ref assetId, value); }
    /// <summary>
    /// The asset that was issued, returned or transferred
    /// </summary>
    [JsonIgnore]
    public Asset Asset { get => asset; set => SetProperty(ref asset, value); }
    /// <summary>
    /// The result info that was recorded when making a routine test measurement for an issue
    /// </summary>
    public IEpdResult IssueResult { get => issueResult; set => SetProperty(ref issueResult, value); }
    /// <summary>
    /// The primary key value for <see cref="IEpdResult"/>
    /// </summary>
    public Guid? IssueResultId { get => issueResultId; set => SetProperty(ref issueResultId, value); }
    /// <summary>
    /// The result info that was recorded when making a routine test measurement for a return
    /// </summary>
    public IEpdResult ReturnResult { get => returnResult; set => SetProperty(ref returnResult, value); }
    /// <summary>
    /// The primary key value for <see cref="IEpdResult"/>
    /// </summary>
    public Guid? ReturnResultId { get => returnResultId; set => SetProperty(ref returnResultId, value); }
    /// <summary>
    /// The zone that the issue or return occured in
    /// </summary>
    [JsonIgnore]
    public Zone Zone { get => zone; set => SetProperty(ref zone, value); }
    /// <summary>
    /// The primary key value for <see cref="Zone"/>
    /// </summary>
    public Guid? ZoneId { get => zoneId; set => SetProperty(ref zoneId, value); }
    /// <summary>
    /// The zone that the kiosk was located for an issue or return.
    /// </summary>
    /// <remarks>This is relevant for when someone scans in at one zone and they are issued from another zone.</remarks>
    [JsonIgnore]
    public Zone KioskIssueZone { get => kioskIssueZone; set => SetProperty(ref kioskIssueZone, value); }
    /// <summary>
    /// Key for KioskIssueZone; stays null when the kiosk zone was not recorded.
    /// </summary>
    public Guid? KioskIssueZoneId { get => kioskIssueZoneId; set => SetProperty(ref kioskIssueZoneId, value); }
    [JsonIgnore]
    public Zone KioskReturnZone { get => kioskReturnZone; set => SetProperty(ref kioskReturnZone, value); }
    /// <summary>
    /// Key for KioskReturnZone; stays null when the kiosk zone was not recorded.
    /// </summary>
    public Guid? KioskReturnZoneId { get => kioskReturnZoneId; set => SetProperty(ref kioskReturnZoneId, value); }
    [JsonIgnore]
    public Activity Activity { get => activity; set => SetProperty(ref activity, value); }
    /// <summary>
    /// Key for Activity; null when the issue was not made under an activity.
    /// </summary>
    public Guid? ActivityId { get => activityId; set => SetProperty(ref activityId, value); }
}
