namespace QualaNor.Core.Resources {
    public partial class LocalizedText {
        
        public static string ReportDefinition_Exception_MasterReportViewPathNotSupported {
            get {
                return ResourceManager.GetString("ReportDefinition_Exception_MasterReportViewPathNotSupported", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Exception_NestedMasterReportNotSupported {
            get {
                return ResourceManager.GetString("ReportDefinition_Exception_NestedMasterReportNotSupported", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingAssetTypes {
            get {
                return ResourceManager.GetString("ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingAssetTypes" +
                        "", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingFailureStates {
            get {
                return ResourceManager.GetString("ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingFailureStat" +
                        "es", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Exception_TitleRequired {
            get {
                return ResourceManager.GetString("ReportDefinition_Exception_TitleRequired", resourceCulture);
            }
        }
        
        public static string ReportDefinition_GroupName {
            get {
                return ResourceManager.GetString("ReportDefinition_GroupName", resourceCulture);
            }
        }
        
        public static string ReportDefinition_IsCustomized {
            get {
                return ResourceManager.GetString("ReportDefinition_IsCustomized", resourceCulture);
            }
        }
        
        public static string ReportDefinition_IsCustomized_False {
            get {
                return ResourceManager.GetString("ReportDefinition_IsCustomized_False", resourceCulture);
            }
        }
        
        public static string ReportDefinition_IsCustomized_True {
            get {
                return ResourceManager.GetString("ReportDefinition_IsCustomized_True", resourceCulture);
            }
        }
        
        public static string ReportDefinition_IsDefault {
            get {
                return ResourceManager.GetString("ReportDefinition_IsDefault", resourceCulture);
            }
        }
        
        public static string ReportDefinition_MasterReport {
            get {
                return ResourceManager.GetString("ReportDefinition_MasterReport", resourceCulture);
            }
        }
        
        public static string ReportDefinition_ReportId {
            get {
                return ResourceManager.GetString("ReportDefinition_ReportId", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Revision {
            get {
                return ResourceManager.GetString("ReportDefinition_Revision", resourceCulture);
            }
        }
        
        public static string ReportDefinition_State {
            get {
                return ResourceManager.GetString("ReportDefinition_State", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Title {
            get {
                return ResourceManager.GetString("ReportDefinition_Title", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Type {
            get {
                return ResourceManager.GetString("ReportDefinition_Type", resourceCulture);
            }
        }
        
        public static string ReportDefinition_ViewPath {
            get {
                return ResourceManager.GetString("ReportDefinition_ViewPath", resourceCulture);
            }
        }
        
        public static string ReportDefinition_Xml {
            get {
                return ResourceManager.GetString("ReportDefinition_Xml", resourceCulture);
            }
        }
        
        public static string ReportDefinitionState_Archived {
            get {
                return ResourceManager.GetString("ReportDefinitionState_Archived", resourceCulture);
            }
        }
        
        public static string ReportDefinitionState_Draft {
            get {
                return ResourceManager.GetString("ReportDefinitionState_Draft", resourceCulture);
            }
        }
        
        public static string ReportDefinitionState_Published {
            get {
                return ResourceManager.GetString("ReportDefinitionState_Published", resourceCulture);
            }
        }
        
        public static string ReportDefinitionType_MasterReport {
            get {
                return ResourceManager.GetString("ReportDefinitionType_MasterReport", resourceCulture);
            }
        }
        
        public static string ReportDefinitionType_Report {
            get {
                return ResourceManager.GetString("ReportDefinitionType_Report", resourceCulture);
            }
        }
        
        public static string ReportNotification {
            get {
                return ResourceManager.GetString("ReportNotification", resourceCulture);
            }
        }
        
        public static string Reports {
            get {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }
        
        public static string ReportSubscription_Attempts {
            get {
                return ResourceManager.GetString("ReportSubscription_Attempts", resourceCulture);
            }
        }
        
        public static string ReportSubscription_Description {
            get {
                return ResourceManager.GetString("ReportSubscription_Description", resourceCulture);
            }
        }
        
        public static string ReportSubscription_ExceptionInfo {
            get {
                return ResourceManager.GetString("ReportSubscription_ExceptionInfo", resourceCulture);
            }
        }
        
        public static string ReportSubscription_LastRun {
            get {
                return ResourceManager.GetString("ReportSubscription_LastRun", resourceCulture);
            }
        }
        
        public static string ReportSubscription_Name {
            get {
                return ResourceManager.GetString("ReportSubscription_Name", resourceCulture);
            }
        }
        
        public static string ReportSubscription_ScheduledDate {
            get {
                return ResourceManager.GetString("ReportSubscription_ScheduledDate", resourceCulture);
            }
        }
        
        public static string ReportSubscription_StartDateTime {
            get {
                return ResourceManager.GetString("ReportSubscription_StartDateTime", resourceCulture);
            }
        }
        
        public static string ReportSubscription_State {
            get {
                return ResourceManager.GetString("ReportSubscription_State", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency_Day {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency_Day", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency_Month {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency_Month", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency_Week {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency_Week", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency_WorkingDay {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency_WorkingDay", resourceCulture);
            }
        }
        
        public static string ReportSubscription_SubscriptionFrequency_Year {
            get {
                return ResourceManager.GetString("ReportSubscription_SubscriptionFrequency_Year", resourceCulture);
            }
        }
        
        public static string ReportSubscription_Who {
            get {
                return ResourceManager.GetString("ReportSubscription_Who", resourceCulture);
            }
        }
        
        public static string ReportSubscriptionState_Failed {
            get {
                return ResourceManager.GetString("ReportSubscriptionState_Failed", resourceCulture);
            }
        }
        
        public static string ReportSubscriptionState_None {
            get {
                return ResourceManager.GetString("ReportSubscriptionState_None", resourceCulture);
            }
        }
        
        public static string ReturnEventTrigger_CheckRequired {
            get {
                return ResourceManager.GetString("ReturnEventTrigger_CheckRequired", resourceCulture);
            }
        }
        
        public static string ReturnEventTrigger_DefaultNameFormat {
            get {
                return ResourceManager.GetString("ReturnEventTrigger_DefaultNameFormat", resourceCulture);
            }
        }
        
        public static string ReturnEventTrigger_Exception_ReturnCheckTypeNameRequired {
            get {
                return ResourceManager.GetString("ReturnEventTrigger_Exception_ReturnCheckTypeNameRequired", resourceCulture);
            }
        }
        
        public static string ReturnEventTrigger_ReturnCheckTypeName {
            get {
                return ResourceManager.GetString("ReturnEventTrigger_ReturnCheckTypeName", resourceCulture);
            }
        }
        
        public static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        
        public static string Role_AccessTokens {
            get {
                return ResourceManager.GetString("Role_AccessTokens", resourceCulture);
            }
        }
        
        public static string Role_Capabilities {
            get {
                return ResourceManager.GetString("Role_Capabilities", resourceCulture);
            }
        }
        
        public static string Role_Description {
            get {
                return ResourceManager.GetString("Role_Description", resourceCulture);
            }
        }
        
        public static string Role_Exception_NameRequired {
            get {
                return ResourceManager.GetString("Role_Exception_NameRequired", resourceCulture);
            }
        }
        
        public static string Role_IsFixed {
            get {
                return ResourceManager.GetString("Role_IsFixed", resourceCulture);
            }
        }
        
        public static string Role_Name {
            get {
                return ResourceManager.GetString("Role_Name", resourceCulture);
            }
        }
        
        public static string Role_Users {
            get {
                return ResourceManager.GetString("Role_Users", resourceCulture);
            }
        }
        
        public static string Roles {
            get {
                return ResourceManager.GetString("Roles", resourceCulture);
            }
        }
        
        public static string RootHandler_Exception_TelemetryNotEnabled {
            get {
                return ResourceManager.GetString("RootHandler_Exception_TelemetryNotEnabled", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition {
            get {
                return ResourceManager.GetString("RoutineTestDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_AssetTypes {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_AssetTypes", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Code {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Code", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Description {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Description", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_EarlyRenewalPeriod {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_EarlyRenewalPeriod", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Exception_AssetTypeRequired {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Exception_AssetTypeRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Exception_EarlyRenewalPeriodMustBeLessThanInterval {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Exception_EarlyRenewalPeriodMustBeLessThanInterval", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Exception_MaintenanceCanNotHaveIntervals {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Exception_MaintenanceCanNotHaveIntervals", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Exception_NameOrCodeRequired {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Exception_NameOrCodeRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_FailureState {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_FailureState", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Interval {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Interval", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_IsEnabled {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_IsEnabled", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Name {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Name", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Overview_UploadResults {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Overview_UploadResults", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_Results {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_Results", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_RoutineTestFieldDefinitions {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_RoutineTestFieldDefinitions", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_ServiceDefinition {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_ServiceDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestDefinition_ServiceDefinition_FixedFailureState_HelpText {
            get {
                return ResourceManager.GetString("RoutineTestDefinition_ServiceDefinition_FixedFailureState_HelpText", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_CustomFieldDefinition {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_CustomFieldDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_Exception_CustomFieldDefinitionRequired {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_Exception_CustomFieldDefinitionRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_FailureConditions {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_FailureConditions", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_IsFailing {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_IsFailing", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_IsRequired_False {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_IsRequired_False", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_IsRequired_True {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_IsRequired_True", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldDefinition_RoutineTestDefinition {
            get {
                return ResourceManager.GetString("RoutineTestFieldDefinition_RoutineTestDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldValue_CustomFieldValue {
            get {
                return ResourceManager.GetString("RoutineTestFieldValue_CustomFieldValue", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldValue_Exception_RoutineTestFieldDefinitionRequired {
            get {
                return ResourceManager.GetString("RoutineTestFieldValue_Exception_RoutineTestFieldDefinitionRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldValue_Exception_RoutineTestResultRequired {
            get {
                return ResourceManager.GetString("RoutineTestFieldValue_Exception_RoutineTestResultRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldValue_RoutineTestFieldDefinition {
            get {
                return ResourceManager.GetString("RoutineTestFieldValue_RoutineTestFieldDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestFieldValue_RoutineTestResult {
            get {
                return ResourceManager.GetString("RoutineTestFieldValue_RoutineTestResult", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Asset {
            get {
                return ResourceManager.GetString("RoutineTestResult_Asset", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Comments {
            get {
                return ResourceManager.GetString("RoutineTestResult_Comments", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Exception_AssetRequired {
            get {
                return ResourceManager.GetString("RoutineTestResult_Exception_AssetRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Exception_RoutineTestDefinitionRequired {
            get {
                return ResourceManager.GetString("RoutineTestResult_Exception_RoutineTestDefinitionRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Exception_UserRequired {
            get {
                return ResourceManager.GetString("RoutineTestResult_Exception_UserRequired", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_ExpiryDate {
            get {
                return ResourceManager.GetString("RoutineTestResult_ExpiryDate", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_RoutineTestDefinition {
            get {
                return ResourceManager.GetString("RoutineTestResult_RoutineTestDefinition", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_RoutineTestFieldValues {
            get {
                return ResourceManager.GetString("RoutineTestResult_RoutineTestFieldValues", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_State {
            get {
                return ResourceManager.GetString("RoutineTestResult_State", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_Timestamp {
            get {
                return ResourceManager.GetString("RoutineTestResult_Timestamp", resourceCulture);
            }
        }
        
        public static string RoutineTestResult_User {
            get {
                return ResourceManager.GetString("RoutineTestResult_User", resourceCulture);
            }
        }
        
        public static string RoutineTestResultState_Failed {
            get {
                return ResourceManager.GetString("RoutineTestResultState_Failed", resourceCulture);
            }
        }
        
        public static string RoutineTestResultState_InProgress {
            get {
                return ResourceManager.GetString("RoutineTestResultState_InProgress", resourceCulture);
            }
        }
        
        public static string RoutineTestResultState_Passed {
            get {
                return ResourceManager.GetString("RoutineTestResultState_Passed", resourceCulture);
            }
        }
        
        public static string RoutineTestResultState_Voided {
            get {
                return ResourceManager.GetString("RoutineTestResultState_Voided", resourceCulture);
            }
        }
        
        public static string SamplePoint {
            get {
                return ResourceManager.GetString("SamplePoint", resourceCulture);
            }
        }
        
        public static string SamplePoint_AirSampleType {
            get {
                return ResourceManager.GetString("SamplePoint_AirSampleType", resourceCulture);
            }
        }
        
        public static string SamplePoint_Exception_AirSampleTypeRequired {
            get {
                return ResourceManager.GetString("SamplePoint_Exception_AirSampleTypeRequired", resourceCulture);
            }
        }
        
        public static string SamplePoint_Exception_FaultedReasonRequired {
            get {
                return ResourceManager.GetString("SamplePoint_Exception_FaultedReasonRequired", resourceCulture);
            }
        }
        
        public static string SamplePoint_Exception_InvalidAirSampleType {
            get {
                return ResourceManager.GetString("SamplePoint_Exception_InvalidAirSampleType", resourceCulture);
            }
        }
        
        public static string SamplePoint_Exception_SensorRequired {
            get {
                return ResourceManager.GetString("SamplePoint_Exception_SensorRequired", resourceCulture);
            }
        }
        
        public static string SamplePoint_Exception_UserRequired {
            get {
                return ResourceManager.GetString("SamplePoint_Exception_UserRequired", resourceCulture);
            }
        }
        
        public static string SamplePoint_FaultedReason {
            get {
                return ResourceManager.GetString("SamplePoint_FaultedReason", resourceCulture);
            }
        }
        
        public static string SamplePoint_Measurement {
            get {
                return ResourceManager.GetString("SamplePoint_Measurement", resourceCulture);
            }
        }
        
        public static string SamplePoint_MeasurementTimestamp {
            get {
                return ResourceManager.GetString("SamplePoint_MeasurementTimestamp", resourceCulture);
            }
        }
        
        public static string SamplePoint_ReferencePoint {
            get {
                return ResourceManager.GetString("SamplePoint_ReferencePoint", resourceCulture);
            }
        }
        
        public static string SamplePoint_SampleNumber {
            get {
                return ResourceManager.GetString("SamplePoint_SampleNumber", resourceCulture);
            }
        }
        
        public static string SamplePoint_Sensor {
            get {
                return ResourceManager.GetString("SamplePoint_Sensor", resourceCulture);
            }
        }
        
        public static string SamplePoint_Status {
            get {
                return ResourceManager.GetString("SamplePoint_Status", resourceCulture);
            }
        }
        
        public static string SamplePoint_Timestamp {
            get {
                return ResourceManager.GetString("SamplePoint_Timestamp", resourceCulture);
            }
        }
        
        public static string SamplePoint_User {
            get {
                return ResourceManager.GetString("SamplePoint_User", resourceCulture);
            }
        }
        
        public static string SamplePointMonitor_SamplePointFaultedOnStartup {
            get {
                return ResourceManager.GetString("SamplePointMonitor_SamplePointFaultedOnStartup", resourceCulture);
            }
        }
        
        public static string SamplePointRequest {
            get {
                return ResourceManager.GetString("SamplePointRequest", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_Exception_ReferencePointRequired {
            get {
                return ResourceManager.GetString("SamplePointRequest_Exception_ReferencePointRequired", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_Exception_SamplePointRequiredWhenComplete {
            get {
                return ResourceManager.GetString("SamplePointRequest_Exception_SamplePointRequiredWhenComplete", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_Exception_SensorRequired {
            get {
                return ResourceManager.GetString("SamplePointRequest_Exception_SensorRequired", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_Request {
            get {
                return ResourceManager.GetString("SamplePointRequest_Request", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_SamplePoint {
            get {
                return ResourceManager.GetString("SamplePointRequest_SamplePoint", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_Sensor {
            get {
                return ResourceManager.GetString("SamplePointRequest_Sensor", resourceCulture);
            }
        }
        
        public static string SamplePointRequest_State {
            get {
                return ResourceManager.GetString("SamplePointRequest_State", resourceCulture);
            }
        }
        
        public static string SamplePointRequests {
            get {
                return ResourceManager.GetString("SamplePointRequests", resourceCulture);
            }
        }
        
        public static string SamplePointRequestState_Complete {
            get {
                return ResourceManager.GetString("SamplePointRequestState_Complete", resourceCulture);
            }
        }
        
        public static string SamplePointRequestState_Ignored {
            get {
                return ResourceManager.GetString("SamplePointRequestState_Ignored", resourceCulture);
            }
        }
        
        public static string SamplePointRequestState_Pending {
            get {
                return ResourceManager.GetString("SamplePointRequestState_Pending", resourceCulture);
            }
        }
        
        public static string SamplePointRequestState_Received {
            get {
                return ResourceManager.GetString("SamplePointRequestState_Received", resourceCulture);
            }
        }
        
        public static string SamplePoints {
            get {
                return ResourceManager.GetString("SamplePoints", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_Cancelled {
            get {
                return ResourceManager.GetString("SamplePointStatus_Cancelled", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_Completed {
            get {
                return ResourceManager.GetString("SamplePointStatus_Completed", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_Faulted {
            get {
                return ResourceManager.GetString("SamplePointStatus_Faulted", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_InProgress {
            get {
                return ResourceManager.GetString("SamplePointStatus_InProgress", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_None {
            get {
                return ResourceManager.GetString("SamplePointStatus_None", resourceCulture);
            }
        }
        
        public static string SamplePointStatus_Pending {
            get {
                return ResourceManager.GetString("SamplePointStatus_Pending", resourceCulture);
            }
        }
        
        public static string SamplePointType_Air {
            get {
                return ResourceManager.GetString("SamplePointType_Air", resourceCulture);
            }
        }
        
        public static string SamplePointType_DoseRate {
            get {
                return ResourceManager.GetString("SamplePointType_DoseRate", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_Exception_InvalidName {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_Exception_InvalidName", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_Exception_InvalidUnitTypeName {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_Exception_InvalidUnitTypeName", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_Measurands {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_Measurands", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_Name {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_Name", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_SensorMode {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_SensorMode", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_SensorReferences {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_SensorReferences", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroup_UnitTypeName {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroup_UnitTypeName", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupMeasurand_MeasurementPropertyName {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupMeasurand_MeasurementPropertyName", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupMeasurand_MeasurementTypeName {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupMeasurand_MeasurementTypeName", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupMeasurand_ScenarioMeasurementGroup {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupMeasurand_ScenarioMeasurementGroup", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroups {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroups", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupSensorMode_Limited {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupSensorMode_Limited", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupSensorMode_Unlimited {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupSensorMode_Unlimited", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupSensorReference_ScenarioMeasurementGroup {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupSensorReference_ScenarioMeasurementGroup", resourceCulture);
            }
        }
        
        public static string ScenarioMeasurementGroupSensorReference_Sensor {
            get {
                return ResourceManager.GetString("ScenarioMeasurementGroupSensorReference_Sensor", resourceCulture);
            }
        }
        
        public static string ScenarioPointPosition_Position {
            get {
                return ResourceManager.GetString("ScenarioPointPosition_Position", resourceCulture);
            }
        }
        
        public static string ScenarioPointPosition_ScenarioPoint {
            get {
                return ResourceManager.GetString("ScenarioPointPosition_ScenarioPoint", resourceCulture);
            }
        }
        
        public static string ScenarioPointPosition_TimelinePoint {
            get {
                return ResourceManager.GetString("ScenarioPointPosition_TimelinePoint", resourceCulture);
            }
        }
        
        public static string ScenarioPointPosition_Values {
            get {
                return ResourceManager.GetString("ScenarioPointPosition_Values", resourceCulture);
            }
        }
        
        public static string ScenarioPointPositionMeasurmentGroupValue_ScenarioMeasurementGroup {
            get {
                return ResourceManager.GetString("ScenarioPointPositionMeasurmentGroupValue_ScenarioMeasurementGroup", resourceCulture);
            }
        }
        
        public static string ScenarioPointPositionMeasurmentGroupValue_ScenarioPointPosition {
            get {
                return ResourceManager.GetString("ScenarioPointPositionMeasurmentGroupValue_ScenarioPointPosition", resourceCulture);
            }
        }
        
        public static string ScenarioPointPositionMeasurmentGroupValue_Value {
            get {
                return ResourceManager.GetString("ScenarioPointPositionMeasurmentGroupValue_Value", resourceCulture);
            }
        }
        
        public static string ScenarioTimelinePoint_Exception_NoTimelinePointsOnScenario {
            get {
                return ResourceManager.GetString("ScenarioTimelinePoint_Exception_NoTimelinePointsOnScenario", resourceCulture);
            }
        }
        
        public static string ScheduledRoutineTestResult_Asset {
            get {
                return ResourceManager.GetString("ScheduledRoutineTestResult_Asset", resourceCulture);
            }
        }
        
        public static string ScheduledRoutineTestResult_RoutineTestDefinition {
            get {
                return ResourceManager.GetString("ScheduledRoutineTestResult_RoutineTestDefinition", resourceCulture);
            }
        }
        
        public static string ScheduledRoutineTestResult_ScheduledDate {
            get {
                return ResourceManager.GetString("ScheduledRoutineTestResult_ScheduledDate", resourceCulture);
            }
        }
        
        public static string ScheduledRoutineTestResult_ScheduledDate_DueNow {
            get {
                return ResourceManager.GetString("ScheduledRoutineTestResult_ScheduledDate_DueNow", resourceCulture);
            }
        }
        
        public static string ScheduledRoutineTestResult_ScheduledDate_Overdue {
            get {
                return ResourceManager.GetString("ScheduledRoutineTestResult_ScheduledDate_Overdue", resourceCulture);
            }
        }
        
        public static string Scope_Address {
            get {
                return ResourceManager.GetString("Scope_Address", resourceCulture);
            }
        }
        
        public static string Scope_AssetIdPrefix {
            get {
                return ResourceManager.GetString("Scope_AssetIdPrefix", resourceCulture);
            }
        }
        
        public static string Scope_City {
            get {
                return ResourceManager.GetString("Scope_City", resourceCulture);
            }
        }
        
        public static string Scope_ContactName {
            get {
                return ResourceManager.GetString("Scope_ContactName", resourceCulture);
            }
        }
        
        public static string Scope_Customer {
            get {
                return ResourceManager.GetString("Scope_Customer", resourceCulture);
            }
        }
        
        public static string Scope_EmailAddress {
            get {
                return ResourceManager.GetString("Scope_EmailAddress", resourceCulture);
            }
        }
        
        public static string Scope_Facility {
            get {
                return ResourceManager.GetString("Scope_Facility", resourceCulture);
            }
        }
        
        public static string Scope_Name {
            get {
                return ResourceManager.GetString("Scope_Name", resourceCulture);
            }
        }
        
        public static string Scope_State {
            get {
                return ResourceManager.GetString("Scope_State", resourceCulture);
            }
        }
        
        public static string Scope_Street {
            get {
                return ResourceManager.GetString("Scope_Street", resourceCulture);
            }
        }
        
        public static string Scope_Telephone {
            get {
                return ResourceManager.GetString("Scope_Telephone", resourceCulture);
            }
        }
        
        public static string Scope_ZipCode {
            get {
                return ResourceManager.GetString("Scope_ZipCode", resourceCulture);
            }
        }
        
        public static string ScopeManagedEntity_Customer {
            get {
                return ResourceManager.GetString("ScopeManagedEntity_Customer", resourceCulture);
            }
        }
        
        public static string ScopeManagedEntity_Facility {
            get {
                return ResourceManager.GetString("ScopeManagedEntity_Facility", resourceCulture);
            }
        }
        
        public static string Sensor {
            get {
                return ResourceManager.GetString("Sensor", resourceCulture);
            }
        }
        
        public static string Sensor_CalibrationDueDate {
            get {
                return ResourceManager.GetString("Sensor_CalibrationDueDate", resourceCulture);
            }
        }
        
        public static string Sensor_CalibrationOverdue {
            get {
                return ResourceManager.GetString("Sensor_CalibrationOverdue", resourceCulture);
            }
        }
    }
}
