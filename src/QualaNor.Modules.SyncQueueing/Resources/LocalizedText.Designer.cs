namespace QualaNor.Modules.SyncQueueing.Resources;

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
[DebuggerNonUserCode]
public class LocalizedText 
{
    static ResourceManager? resourceMan;
    static CultureInfo? resourceCulture;

    internal LocalizedText() { }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager 
    {
        get 
        {
            ResourceManager? temp = resourceMan;
            if (temp is null) 
            {
                ResourceManager tmpResourceMan = new("QualaNor.Modules.SyncQueueing.Resources.LocalizedText", typeof(LocalizedText).Assembly);
                resourceMan = tmpResourceMan;
                return tmpResourceMan;
            }
            else
            {
                return temp;
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo? Culture
    {
        get
        {
            return resourceCulture;
        }
        set
        {
            resourceCulture = value;
        }
    }

    public static string CanEditSyncFailuresCapability_Description => ResourceManager.GetString("CanEditSyncFailuresCapability_Description", resourceCulture);
    public static string CanEditSyncFailuresCapability_DisplayName => ResourceManager.GetString("CanEditSyncFailuresCapability_DisplayName", resourceCulture);
    public static string CanViewSyncClientsCapability_Description => ResourceManager.GetString("CanViewSyncClientsCapability_Description", resourceCulture);
    public static string CanViewSyncClientsCapability_DisplayName => ResourceManager.GetString("CanViewSyncClientsCapability_DisplayName", resourceCulture);
    public static string CanViewSyncConflictsCapability_Description => ResourceManager.GetString("CanViewSyncConflictsCapability_Description", resourceCulture);
    public static string CanViewSyncConflictsCapability_DisplayName => ResourceManager.GetString("CanViewSyncConflictsCapability_DisplayName", resourceCulture);
    public static string CanViewSyncFailuresCapability_Description => ResourceManager.GetString("CanViewSyncFailuresCapability_Description", resourceCulture);
    public static string CanViewSyncFailuresCapability_DisplayName => ResourceManager.GetString("CanViewSyncFailuresCapability_DisplayName", resourceCulture);
    public static string CanViewSyncOccurrencesCapability_Description => ResourceManager.GetString("CanViewSyncOccurrencesCapability_Description", resourceCulture);
    public static string CanViewSyncOccurrencesCapability_DisplayName => ResourceManager.GetString("CanViewSyncOccurrencesCapability_DisplayName", resourceCulture);
    public static string ClientOutboundFailure_Widget_Description => ResourceManager.GetString("ClientOutboundFailure_Widget_Description", resourceCulture);
    public static string ClientOutboundFailure_Widget_Title => ResourceManager.GetString("ClientOutboundFailure_Widget_Title", resourceCulture);
    public static string ClientOutboundQueue_Widget_Description => ResourceManager.GetString("ClientOutboundQueue_Widget_Description", resourceCulture);
    public static string ClientOutboundQueue_Widget_Title => ResourceManager.GetString("ClientOutboundQueue_Widget_Title", resourceCulture);
    public static string GroupedSyncClientOutboundQueue_Index_Empty_PrimaryMessage => ResourceManager.GetString("GroupedSyncClientOutboundQueue_Index_Empty_PrimaryMessage", resourceCulture);
    public static string GroupedSyncClientOutboundQueue_Index_Empty_SecondaryMessage => ResourceManager.GetString("GroupedSyncClientOutboundQueue_Index_Empty_SecondaryMessage", resourceCulture);
    public static string GroupedSyncClientOutboundQueue_Index_Title => ResourceManager.GetString("GroupedSyncClientOutboundQueue_Index_Title", resourceCulture);
    public static string GroupMenuItem_Sync_Title => ResourceManager.GetString("GroupMenuItem_Sync_Title", resourceCulture);
    public static string GroupMenuItem_SyncQueuing_Title => ResourceManager.GetString("GroupMenuItem_SyncQueuing_Title", resourceCulture);
    public static string HostConnectionState_Connected => ResourceManager.GetString("HostConnectionState_Connected", resourceCulture);
    public static string HostConnectionState_Connecting => ResourceManager.GetString("HostConnectionState_Connecting", resourceCulture);
    public static string HostConnectionState_Disconnected => ResourceManager.GetString("HostConnectionState_Disconnected", resourceCulture);
    public static string HostConnectionState_Reconnecting => ResourceManager.GetString("HostConnectionState_Reconnecting", resourceCulture);
    public static string IssueReturn_SyncConflict_AmendmentCreated_Message => ResourceManager.GetString("IssueReturn_SyncConflict_AmendmentCreated_Message", resourceCulture);
    public static string MenuItem_SyncClientOutboundQueue_Title_Grouped => ResourceManager.GetString("MenuItem_SyncClientOutboundQueue_Title_Grouped", resourceCulture);
    public static string MenuItem_SyncClients_Title => ResourceManager.GetString("MenuItem_SyncClients_Title", resourceCulture);
    public static string MenuItem_SyncConfiguration_Title => ResourceManager.GetString("MenuItem_SyncConfiguration_Title", resourceCulture);
    public static string MenuItem_SyncConflicts_Title => ResourceManager.GetString("MenuItem_SyncConflicts_Title", resourceCulture);
    public static string MenuItem_SyncEntryFailures_Title => ResourceManager.GetString("MenuItem_SyncEntryFailures_Title", resourceCulture);
    public static string MenuItem_SyncHostChangeHistory_Title => ResourceManager.GetString("MenuItem_SyncHostChangeHistory_Title", resourceCulture);
    public static string MenuItem_SyncOccurrences_Title => ResourceManager.GetString("MenuItem_SyncOccurrences_Title", resourceCulture);
    public static string PendingHostChanges_Index_Empty_PrimaryMessage => ResourceManager.GetString("PendingHostChanges_Index_Empty_PrimaryMessage", resourceCulture);
    public static string PendingHostChanges_Index_Empty_SecondaryMessage => ResourceManager.GetString("PendingHostChanges_Index_Empty_SecondaryMessage", resourceCulture);
    public static string PendingHostChanges_Index_PageTitle => ResourceManager.GetString("PendingHostChanges_Index_PageTitle", resourceCulture);
    public static string Sync_ViewQueue => ResourceManager.GetString("Sync_ViewQueue", resourceCulture);
    public static string SyncChangeEntryBaseFilter_ChangeType => ResourceManager.GetString("SyncChangeEntryBaseFilter_ChangeType", resourceCulture);
    public static string SyncChangeEntryBaseFilter_EntityClrTypeFullName => ResourceManager.GetString("SyncChangeEntryBaseFilter_EntityClrTypeFullName", resourceCulture);
    public static string SyncClient_DeleteClientConfirmationDialog_AreYouSure => ResourceManager.GetString("SyncClient_DeleteClientConfirmationDialog_AreYouSure", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_AcceptDelays => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_AcceptDelays", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_AreYouSure => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_AreYouSure", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_DelayWarning => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_DelayWarning", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_DurationWarning => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_DurationWarning", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_QueueWarning => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_QueueWarning", resourceCulture);
    public static string SyncClient_FullSyncConfirmationDialog_Warning => ResourceManager.GetString("SyncClient_FullSyncConfirmationDialog_Warning", resourceCulture);
    public static string SyncClient_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncClient_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncClient_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncClient_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncClient_Index_LastSuccessfulSyncTimestamp => ResourceManager.GetString("SyncClient_Index_LastSuccessfulSyncTimestamp", resourceCulture);
    public static string SyncClient_Overview_Actions_Delete => ResourceManager.GetString("SyncClient_Overview_Actions_Delete", resourceCulture);
    public static string SyncClient_Overview_Actions_Diagnostics => ResourceManager.GetString("SyncClient_Overview_Actions_Diagnostics", resourceCulture);
    public static string SyncClient_Overview_Actions_FullSync => ResourceManager.GetString("SyncClient_Overview_Actions_FullSync", resourceCulture);
    public static string SyncClient_Overview_Actions_PauseSync => ResourceManager.GetString("SyncClient_Overview_Actions_PauseSync", resourceCulture);
    public static string SyncClient_Overview_Actions_ResumeSync => ResourceManager.GetString("SyncClient_Overview_Actions_ResumeSync", resourceCulture);
    public static string SyncClient_Overview_IsPaused_Warning => ResourceManager.GetString("SyncClient_Overview_IsPaused_Warning", resourceCulture);
    public static string SyncClient_Overview_PendingClientChangesCount_HelpText => ResourceManager.GetString("SyncClient_Overview_PendingClientChangesCount_HelpText", resourceCulture);
    public static string SyncClient_Overview_PendingHostChangesCount_HelpText => ResourceManager.GetString("SyncClient_Overview_PendingHostChangesCount_HelpText", resourceCulture);
    public static string SyncClient_Overview_SyncClient => ResourceManager.GetString("SyncClient_Overview_SyncClient", resourceCulture);
    public static string SyncClient_Overview_UnresolvedFailureCount_HelpText => ResourceManager.GetString("SyncClient_Overview_UnresolvedFailureCount_HelpText", resourceCulture);
    public static string SyncClient_SyncSetup_Close => ResourceManager.GetString("SyncClient_SyncSetup_Close", resourceCulture);
    public static string SyncClient_SyncSetup_Complete => ResourceManager.GetString("SyncClient_SyncSetup_Complete", resourceCulture);
    public static string SyncClient_SyncSetup_ConfirmSync => ResourceManager.GetString("SyncClient_SyncSetup_ConfirmSync", resourceCulture);
    public static string SyncClient_SyncSetup_Instructions => ResourceManager.GetString("SyncClient_SyncSetup_Instructions", resourceCulture);
    public static string SyncClient_SyncSetup_LogInToHost => ResourceManager.GetString("SyncClient_SyncSetup_LogInToHost", resourceCulture);
    public static string SyncClient_SyncSetup_LogoutBtn_Text => ResourceManager.GetString("SyncClient_SyncSetup_LogoutBtn_Text", resourceCulture);
    public static string SyncClient_SyncSetup_Next => ResourceManager.GetString("SyncClient_SyncSetup_Next", resourceCulture);
    public static string SyncClient_SyncSetup_Placeholder_EmailAddress => ResourceManager.GetString("SyncClient_SyncSetup_Placeholder_EmailAddress", resourceCulture);
    public static string SyncClient_SyncSetup_Placeholder_Password => ResourceManager.GetString("SyncClient_SyncSetup_Placeholder_Password", resourceCulture);
    public static string SyncClient_SyncSetup_Title => ResourceManager.GetString("SyncClient_SyncSetup_Title", resourceCulture);
    public static string SyncClient_SyncSetup_Warning => ResourceManager.GetString("SyncClient_SyncSetup_Warning", resourceCulture);
    public static string SyncClientIndexFilter_IsConnected_False => ResourceManager.GetString("SyncClientIndexFilter_IsConnected_False", resourceCulture);
    public static string SyncClientIndexFilter_IsConnected_True => ResourceManager.GetString("SyncClientIndexFilter_IsConnected_True", resourceCulture);
    public static string SyncClientOutboundQueue_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncClientOutboundQueue_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncClientOutboundQueue_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncClientOutboundQueue_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncClientOutboundQueue_Index_ListHeader_Count => ResourceManager.GetString("SyncClientOutboundQueue_Index_ListHeader_Count", resourceCulture);
    public static string SyncClientOutboundQueue_Index_Title => ResourceManager.GetString("SyncClientOutboundQueue_Index_Title", resourceCulture);
    public static string SyncConfiguration_Edit_SyncOffline_HelperText => ResourceManager.GetString("SyncConfiguration_Edit_SyncOffline_HelperText", resourceCulture);
    public static string SyncConfiguration_Edit_SyncOnline_HelperText => ResourceManager.GetString("SyncConfiguration_Edit_SyncOnline_HelperText", resourceCulture);
    public static string SyncConfiguration_Field_IsSyncOffline_Title => ResourceManager.GetString("SyncConfiguration_Field_IsSyncOffline_Title", resourceCulture);
    public static string SyncConfiguration_Field_SyncInterval_HalfHour => ResourceManager.GetString("SyncConfiguration_Field_SyncInterval_HalfHour", resourceCulture);
    public static string SyncConfiguration_Field_SyncInterval_Hour => ResourceManager.GetString("SyncConfiguration_Field_SyncInterval_Hour", resourceCulture);
    public static string SyncConfiguration_Field_SyncInterval_Minutes => ResourceManager.GetString("SyncConfiguration_Field_SyncInterval_Minutes", resourceCulture);
    public static string SyncConfiguration_Field_SyncInterval_Never => ResourceManager.GetString("SyncConfiguration_Field_SyncInterval_Never", resourceCulture);
    public static string SyncConfiguration_Field_SyncInterval_Seconds => ResourceManager.GetString("SyncConfiguration_Field_SyncInterval_Seconds", resourceCulture);
    public static string SyncConfiguration_Index_AutoSyncDisabled => ResourceManager.GetString("SyncConfiguration_Index_AutoSyncDisabled", resourceCulture);
    public static string SyncConfiguration_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncConfiguration_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncConfiguration_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncConfiguration_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncConfiguration_Index_SyncOffline_Warning => ResourceManager.GetString("SyncConfiguration_Index_SyncOffline_Warning", resourceCulture);
    public static string SyncConfiguration_Index_SyncWithHost => ResourceManager.GetString("SyncConfiguration_Index_SyncWithHost", resourceCulture);
    public static string SyncConfiguration_Index_Title => ResourceManager.GetString("SyncConfiguration_Index_Title", resourceCulture);
    public static string SyncConfiguration_Index_Upgrade => ResourceManager.GetString("SyncConfiguration_Index_Upgrade", resourceCulture);
    public static string SyncConfiguration_Index_Upgrade_Description => ResourceManager.GetString("SyncConfiguration_Index_Upgrade_Description", resourceCulture);
    public static string SyncConfiguration_IsSyncOffline_OptionOffline => ResourceManager.GetString("SyncConfiguration_IsSyncOffline_OptionOffline", resourceCulture);
    public static string SyncConfiguration_IsSyncOffline_OptionOnline => ResourceManager.GetString("SyncConfiguration_IsSyncOffline_OptionOnline", resourceCulture);
    public static string SyncConfiguration_SyncOffline_SyncCanResumeInfo => ResourceManager.GetString("SyncConfiguration_SyncOffline_SyncCanResumeInfo", resourceCulture);
    public static string SyncConfiguration_SyncOfflineDialog_AreYouSure => ResourceManager.GetString("SyncConfiguration_SyncOfflineDialog_AreYouSure", resourceCulture);
    public static string SyncConfiguration_SyncOfflineDialog_FullSyncInfo => ResourceManager.GetString("SyncConfiguration_SyncOfflineDialog_FullSyncInfo", resourceCulture);
    public static string SyncConfiguration_SyncOfflineDialog_FullSyncWarning => ResourceManager.GetString("SyncConfiguration_SyncOfflineDialog_FullSyncWarning", resourceCulture);
    public static string SyncConfiguration_SyncOfflineDialog_NoSyncWarning => ResourceManager.GetString("SyncConfiguration_SyncOfflineDialog_NoSyncWarning", resourceCulture);
    public static string SyncConfiguration_SyncOfflineDialog_Warning => ResourceManager.GetString("SyncConfiguration_SyncOfflineDialog_Warning", resourceCulture);
    public static string SyncConflict_Index_Empty_BtnText => ResourceManager.GetString("SyncConflict_Index_Empty_BtnText", resourceCulture);
    public static string SyncConflict_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncConflict_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncConflict_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncConflict_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncEntryFailure_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncEntryFailure_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncEntryFailure_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncEntryFailure_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncEntryFailure_Index_RetryAllBtn_Text => ResourceManager.GetString("SyncEntryFailure_Index_RetryAllBtn_Text", resourceCulture);
    public static string SyncEntryFailure_Overview_Actions_Retry => ResourceManager.GetString("SyncEntryFailure_Overview_Actions_Retry", resourceCulture);
    public static string SyncEntryFailure_Retry_Dialog_Message => ResourceManager.GetString("SyncEntryFailure_Retry_Dialog_Message", resourceCulture);
    public static string SyncEntryFailure_RetryMany_Dialog_Message => ResourceManager.GetString("SyncEntryFailure_RetryMany_Dialog_Message", resourceCulture);
    public static string SyncEntryFailureIndexFilter_ChangeType => ResourceManager.GetString("SyncEntryFailureIndexFilter_ChangeType", resourceCulture);
    public static string SyncEntryFailureIndexFilter_EntityClrTypeFullName => ResourceManager.GetString("SyncEntryFailureIndexFilter_EntityClrTypeFullName", resourceCulture);
    public static string SyncEntryFailureIndexFilter_ExceptionType => ResourceManager.GetString("SyncEntryFailureIndexFilter_ExceptionType", resourceCulture);
    public static string SyncEntryFailureIndexFilter_OperationDirection => ResourceManager.GetString("SyncEntryFailureIndexFilter_OperationDirection", resourceCulture);
    public static string SyncEntryFailureIndexFilter_Reason => ResourceManager.GetString("SyncEntryFailureIndexFilter_Reason", resourceCulture);
    public static string SyncEntryFailureIndexFilter_State => ResourceManager.GetString("SyncEntryFailureIndexFilter_State", resourceCulture);
    public static string SyncEntryFailuresController_Retry_SyncEntryFailureNotFound => ResourceManager.GetString("SyncEntryFailuresController_Retry_SyncEntryFailureNotFound", resourceCulture);
    public static string SyncFailure_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncFailure_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncFailure_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncFailure_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncFailure_Index_ListHeader_Entity => ResourceManager.GetString("SyncFailure_Index_ListHeader_Entity", resourceCulture);
    public static string SyncFailure_Index_ListHeader_Host => ResourceManager.GetString("SyncFailure_Index_ListHeader_Host", resourceCulture);
    public static string SyncFailure_Index_ListHeader_HostTimestamp => ResourceManager.GetString("SyncFailure_Index_ListHeader_HostTimestamp", resourceCulture);
    public static string SyncFailure_Index_ListHeader_Reason => ResourceManager.GetString("SyncFailure_Index_ListHeader_Reason", resourceCulture);
    public static string SyncFailure_Index_ListHeader_SyncClient => ResourceManager.GetString("SyncFailure_Index_ListHeader_SyncClient", resourceCulture);
    public static string SyncFailure_Index_ListHeader_Type => ResourceManager.GetString("SyncFailure_Index_ListHeader_Type", resourceCulture);
    public static string SyncFailure_Overview_ClientEntity => ResourceManager.GetString("SyncFailure_Overview_ClientEntity", resourceCulture);
    public static string SyncFailure_Overview_HostEntity => ResourceManager.GetString("SyncFailure_Overview_HostEntity", resourceCulture);
    public static string SyncFailure_Overview_NoEntity => ResourceManager.GetString("SyncFailure_Overview_NoEntity", resourceCulture);
    public static string SyncHostChangeHistory_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncHostChangeHistory_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncHostChangeHistory_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncHostChangeHistory_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncHostChangeHistory_Index_Title => ResourceManager.GetString("SyncHostChangeHistory_Index_Title", resourceCulture);
    public static string SyncOccurrence_Index_Empty_PrimaryMessage => ResourceManager.GetString("SyncOccurrence_Index_Empty_PrimaryMessage", resourceCulture);
    public static string SyncOccurrence_Index_Empty_SecondaryMessage => ResourceManager.GetString("SyncOccurrence_Index_Empty_SecondaryMessage", resourceCulture);
    public static string SyncOccurrence_Index_Filter_HasFailures => ResourceManager.GetString("SyncOccurrence_Index_Filter_HasFailures", resourceCulture);
    public static string SyncOccurrence_Index_Filter_HasFailures_Option_False => ResourceManager.GetString("SyncOccurrence_Index_Filter_HasFailures_Option_False", resourceCulture);
    public static string SyncOccurrence_Index_Filter_HasFailures_Option_True => ResourceManager.GetString("SyncOccurrence_Index_Filter_HasFailures_Option_True", resourceCulture);
    public static string SyncOccurrence_Index_SyncNow => ResourceManager.GetString("SyncOccurrence_Index_SyncNow", resourceCulture);
    public static string SyncOccurrence_Index_Title => ResourceManager.GetString("SyncOccurrence_Index_Title", resourceCulture);
    public static string SyncOccurrence_Overview_Entity => ResourceManager.GetString("SyncOccurrence_Overview_Entity", resourceCulture);
    public static string SyncOccurrence_Overview_Reason => ResourceManager.GetString("SyncOccurrence_Overview_Reason", resourceCulture);
    public static string SyncOccurrence_Overview_SyncFailed => ResourceManager.GetString("SyncOccurrence_Overview_SyncFailed", resourceCulture);
    public static string SyncOccurrence_Overview_This => ResourceManager.GetString("SyncOccurrence_Overview_This", resourceCulture);
    public static string SyncOccurrence_Overview_Type => ResourceManager.GetString("SyncOccurrence_Overview_Type", resourceCulture);
    public static string SyncQueueHub_Exception_ConfigureSelfAsHost => ResourceManager.GetString("SyncQueueHub_Exception_ConfigureSelfAsHost", resourceCulture);
    public static string SyncQueueing_Sync_StatusDuration => ResourceManager.GetString("SyncQueueing_Sync_StatusDuration", resourceCulture);
}
