/*
 * Defines a capability with a fixed ID whose permissions are the action paths the client
 * application calls. These cover reading accounts, activities, assets, zones, sensors, users and
 * resources, running the issue and return steps, and saving activities, sensors, users, service
 * results and telemetry sessions. The constructor fills the inherited permissionsBuilder once. The
 * display name and description come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Authorization.Capabilities;

/// <summary>
/// The actions the BraviTra client calls; it makes up the fixed BraviTra client role, so it is
/// hidden from the role editor.
/// </summary>
[JSViewModel]
public class BraviTraClientCapability : HiddenCapability
{
    /// <summary>
    /// Each permission is a plain "/Controller/Action" string, not a nameof reference. Renaming or
    /// moving an action therefore leaves its entry pointing at the old path, and the build does not
    /// report it.
    /// </summary>
    public BraviTraClientCapability()
    {
        // A fixed GUID, so this capability has the same ID on every run.
        ID = new Guid("7C1F4B2E-3A5D-4E68-9B07-D2E6A8F4C913");
        // The list includes write actions such as Save, Issue, Return, SaveNew and AlarmUpdateEpd,
        // not only reads. Adding or removing a line here changes what holders of this capability
        // may call.
        permissionsBuilder
            .AddActionPermission("/Account/GetUserDetails")
            .AddActionPermission("/Account/GenerateReaderAccessToken")
            .AddActionPermission("/Activities/GetOne")
            .AddActionPermission("/Activities/GetFilteredActivities")
            .AddActionPermission("/Activities/GetActivityIssueReturnPrompts")
            .AddActionPermission("/Activities/Save")
            .AddActionPermission("/ActivityIssueReturnPrompts/GetActivityIssueReturnPrompts")
            .AddActionPermission("/Assets/GetFilteredAssets")
            .AddActionPermission("/AssetTypes/GetFilteredAssetTypes")
            .AddActionPermission("/AssetTypeIssueReturnPrompts/GetFilteredIssueReturnPrompts")
            .AddActionPermission("/CustomResources/GetMany")
            .AddActionPermission("/CustomResources/GetCustomResources")
            .AddActionPermission("/CustomFieldDefinitions/GetOne")
            .AddActionPermission("/DbFileEntities/GetContent")
            .AddActionPermission("/DoseLimits/GetOptions")
            .AddActionPermission("/IssueReturnRecords/CheckApiVersion")
            .AddActionPermission("/IssueReturnRecords/CheckCanIssue")
            .AddActionPermission("/IssueReturnRecords/CheckCanReturn")
            .AddActionPermission("/IssueReturnRecords/CheckInEpd")
            .AddActionPermission("/IssueReturnRecords/DownloadDoseCsv")
            .AddActionPermission("/IssueReturnRecords/DownloadIssueReturnCsv")
            .AddActionPermission("/IssueReturnRecords/AlarmUpdateEpd")
            .AddActionPermission("/IssueReturnRecords/GetIssueReturnInfo")
            .AddActionPermission("/IssueReturnRecords/GetIssueReturnInfoById")
            .AddActionPermission("/IssueReturnRecords/GetIssuedRecordsForZone")
            .AddActionPermission("/IssueReturnRecords/GetLatestIssueReturnRecord")
            .AddActionPermission("/IssueReturnRecords/NewIssueProcess")
            .AddActionPermission("/IssueReturnRecords/Issue")
            .AddActionPermission("/IssueReturnRecords/Return")
            .AddActionPermission("/RoutineTestDefinitions/GetFieldDefinitions")
            .AddActionPermission("/SensorResults/GetOne")
            .AddActionPermission("/Sensors/GetOne")
            .AddActionPermission("/Sensors/GetSensors")
            .AddActionPermission("/Sensors/GetFilteredSensors")
            .AddActionPermission("/Sensors/GetDataHistory")
            .AddActionPermission("/Sensors/SubscribeToMostRecent")
            .AddActionPermission("/Sensors/Save")
            .AddActionPermission("/SensorSettings/GetOne")
            .AddActionPermission("/ServiceDefinitions/GetOne")
            .AddActionPermission("/ServiceResults/SaveNew")
            .AddActionPermission("/TelemetrySessions/Save")
            .AddActionPermission("/TelemetrySessions/DownloadTelemetrySessionsCsv")
            .AddActionPermission("/Users/GetOne")
            .AddActionPermission("/Users/GetUsers")
            .AddActionPermission("/Users/GetFilteredUsers")
            .AddActionPermission("/Users/VerifyUserPin")
            .AddActionPermission("/Users/Save")
            .AddActionPermission("/Zones/GetOne")
            .AddActionPermission("/Zones/GetMany")
            .AddActionPermission("/Zones/GetZones");
    }

    /// <summary>
    /// Read from LocalizedText on every access rather than stored.
    /// </summary>
    public override string DisplayName => LocalizedText.BraviTraClientCapability_DisplayName;

    public override string Description => LocalizedText.BraviTraClientCapability_Description;
}
