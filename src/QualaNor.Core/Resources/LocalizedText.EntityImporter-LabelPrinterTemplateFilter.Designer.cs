namespace QualaNor.Core.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class LocalizedText {

        public static string EntityImporter_Exception_MultipleTasksWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleTasksWithSameValue", resourceCulture);
            }
        }
        
        public static string EntityImporter_Exception_MultipleZonesWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleZonesWithSameValue", resourceCulture);
            }
        }
        
        public static string EntityInfo_Exception_EntityClrTypeFullNameRequired {
            get {
                return ResourceManager.GetString("EntityInfo_Exception_EntityClrTypeFullNameRequired", resourceCulture);
            }
        }
        
        public static string EntityInfo_Exception_EntityIdRequired {
            get {
                return ResourceManager.GetString("EntityInfo_Exception_EntityIdRequired", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor {
            get {
                return ResourceManager.GetString("EpVehicleSensor", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_CenterPoint {
            get {
                return ResourceManager.GetString("EpVehicleSensor_CenterPoint", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_ClosedRadEye {
            get {
                return ResourceManager.GetString("EpVehicleSensor_ClosedRadEye", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_Exception_DuplicateSensorFound {
            get {
                return ResourceManager.GetString("EpVehicleSensor_Exception_DuplicateSensorFound", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_Exception_SensorRequired {
            get {
                return ResourceManager.GetString("EpVehicleSensor_Exception_SensorRequired", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_OpenRadEye {
            get {
                return ResourceManager.GetString("EpVehicleSensor_OpenRadEye", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_Person1Dosemeter {
            get {
                return ResourceManager.GetString("EpVehicleSensor_Person1Dosemeter", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_Person2Dosemeter {
            get {
                return ResourceManager.GetString("EpVehicleSensor_Person2Dosemeter", resourceCulture);
            }
        }
        
        public static string EpVehicleSensor_Person3Dosemeter {
            get {
                return ResourceManager.GetString("EpVehicleSensor_Person3Dosemeter", resourceCulture);
            }
        }
        
        public static string EpVehicleSensors {
            get {
                return ResourceManager.GetString("EpVehicleSensors", resourceCulture);
            }
        }
        
        public static string Event {
            get {
                return ResourceManager.GetString("Event", resourceCulture);
            }
        }
        
        public static string Event_Description {
            get {
                return ResourceManager.GetString("Event_Description", resourceCulture);
            }
        }
        
        public static string Event_EventStatus {
            get {
                return ResourceManager.GetString("Event_EventStatus", resourceCulture);
            }
        }
        
        public static string Event_IsBlocking {
            get {
                return ResourceManager.GetString("Event_IsBlocking", resourceCulture);
            }
        }
        
        public static string Event_Name {
            get {
                return ResourceManager.GetString("Event_Name", resourceCulture);
            }
        }
        
        public static string Event_Priority {
            get {
                return ResourceManager.GetString("Event_Priority", resourceCulture);
            }
        }
        
        public static string Event_Sensor {
            get {
                return ResourceManager.GetString("Event_Sensor", resourceCulture);
            }
        }
        
        public static string Event_Timestamp {
            get {
                return ResourceManager.GetString("Event_Timestamp", resourceCulture);
            }
        }
        
        public static string Event_Trigger {
            get {
                return ResourceManager.GetString("Event_Trigger", resourceCulture);
            }
        }
        
        public static string EventNotification {
            get {
                return ResourceManager.GetString("EventNotification", resourceCulture);
            }
        }
        
        public static string EventNotification_Event {
            get {
                return ResourceManager.GetString("EventNotification_Event", resourceCulture);
            }
        }
        
        public static string EventPriority_High {
            get {
                return ResourceManager.GetString("EventPriority_High", resourceCulture);
            }
        }
        
        public static string EventPriority_Immediate {
            get {
                return ResourceManager.GetString("EventPriority_Immediate", resourceCulture);
            }
        }
        
        public static string EventPriority_Low {
            get {
                return ResourceManager.GetString("EventPriority_Low", resourceCulture);
            }
        }
        
        public static string EventPriority_Normal {
            get {
                return ResourceManager.GetString("EventPriority_Normal", resourceCulture);
            }
        }
        
        public static string EventPriority_Urgent {
            get {
                return ResourceManager.GetString("EventPriority_Urgent", resourceCulture);
            }
        }
        
        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        public static string EventStatus {
            get {
                return ResourceManager.GetString("EventStatus", resourceCulture);
            }
        }
        
        public static string EventStatus_Acknowledged {
            get {
                return ResourceManager.GetString("EventStatus_Acknowledged", resourceCulture);
            }
        }
        
        public static string EventStatus_Active {
            get {
                return ResourceManager.GetString("EventStatus_Active", resourceCulture);
            }
        }
        
        public static string EventTrigger {
            get {
                return ResourceManager.GetString("EventTrigger", resourceCulture);
            }
        }
        
        public static string EventTrigger_EventInstructions {
            get {
                return ResourceManager.GetString("EventTrigger_EventInstructions", resourceCulture);
            }
        }
        
        public static string EventTrigger_Exception_SensorTypeRequired {
            get {
                return ResourceManager.GetString("EventTrigger_Exception_SensorTypeRequired", resourceCulture);
            }
        }
        
        public static string EventTrigger_Name {
            get {
                return ResourceManager.GetString("EventTrigger_Name", resourceCulture);
            }
        }
        
        public static string EventTrigger_Notify {
            get {
                return ResourceManager.GetString("EventTrigger_Notify", resourceCulture);
            }
        }
        
        public static string EventTrigger_Priority {
            get {
                return ResourceManager.GetString("EventTrigger_Priority", resourceCulture);
            }
        }
        
        public static string EventTrigger_Sensor {
            get {
                return ResourceManager.GetString("EventTrigger_Sensor", resourceCulture);
            }
        }
        
        public static string EventTrigger_SensorType {
            get {
                return ResourceManager.GetString("EventTrigger_SensorType", resourceCulture);
            }
        }
        
        public static string EventTriggers {
            get {
                return ResourceManager.GetString("EventTriggers", resourceCulture);
            }
        }
        
        public static string Exception_UniqueMeasurementGroupSensorReferences {
            get {
                return ResourceManager.GetString("Exception_UniqueMeasurementGroupSensorReferences", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_Exception_FullTypeNameRequired {
            get {
                return ResourceManager.GetString("ExceptionInfo_Exception_FullTypeNameRequired", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_Exception_MessageRequired {
            get {
                return ResourceManager.GetString("ExceptionInfo_Exception_MessageRequired", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_Exception_StackTraceRequired {
            get {
                return ResourceManager.GetString("ExceptionInfo_Exception_StackTraceRequired", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_ExceptionFullTypeName {
            get {
                return ResourceManager.GetString("ExceptionInfo_ExceptionFullTypeName", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_ExceptionMessage {
            get {
                return ResourceManager.GetString("ExceptionInfo_ExceptionMessage", resourceCulture);
            }
        }
        
        public static string ExceptionInfo_ExceptionStackTrace {
            get {
                return ResourceManager.GetString("ExceptionInfo_ExceptionStackTrace", resourceCulture);
            }
        }
        
        public static string Facilities {
            get {
                return ResourceManager.GetString("Facilities", resourceCulture);
            }
        }
        
        public static string Facility {
            get {
                return ResourceManager.GetString("Facility", resourceCulture);
            }
        }
        
        public static string Facility_Exception_FacilitiesNeedName {
            get {
                return ResourceManager.GetString("Facility_Exception_FacilitiesNeedName", resourceCulture);
            }
        }
        
        public static string Facility_Exception_InvalidEmailAddress {
            get {
                return ResourceManager.GetString("Facility_Exception_InvalidEmailAddress", resourceCulture);
            }
        }
        
        public static string FitnessCategories {
            get {
                return ResourceManager.GetString("FitnessCategories", resourceCulture);
            }
        }
        
        public static string FitnessCategory {
            get {
                return ResourceManager.GetString("FitnessCategory", resourceCulture);
            }
        }
        
        public static string FitnessCategory_Comment {
            get {
                return ResourceManager.GetString("FitnessCategory_Comment", resourceCulture);
            }
        }
        
        public static string FitnessCategory_Description {
            get {
                return ResourceManager.GetString("FitnessCategory_Description", resourceCulture);
            }
        }
        
        public static string FitnessCategory_Exception_FitnessCategoryCodeRequired {
            get {
                return ResourceManager.GetString("FitnessCategory_Exception_FitnessCategoryCodeRequired", resourceCulture);
            }
        }
        
        public static string FitnessCategory_Exception_FitnessCategoryDescriptionRequired {
            get {
                return ResourceManager.GetString("FitnessCategory_Exception_FitnessCategoryDescriptionRequired", resourceCulture);
            }
        }
        
        public static string FitnessCategory_FitnessCategoryCode {
            get {
                return ResourceManager.GetString("FitnessCategory_FitnessCategoryCode", resourceCulture);
            }
        }
        
        public static string FitnessCategory_IsCommentRequired {
            get {
                return ResourceManager.GetString("FitnessCategory_IsCommentRequired", resourceCulture);
            }
        }
        
        public static string FitnessCategory_IsRcaAccessBlocked {
            get {
                return ResourceManager.GetString("FitnessCategory_IsRcaAccessBlocked", resourceCulture);
            }
        }
        
        public static string FitnessCategory_IsRcaAccessBlocked_False_Description {
            get {
                return ResourceManager.GetString("FitnessCategory_IsRcaAccessBlocked_False_Description", resourceCulture);
            }
        }
        
        public static string FitnessCategory_IsRcaAccessBlocked_True_Description {
            get {
                return ResourceManager.GetString("FitnessCategory_IsRcaAccessBlocked_True_Description", resourceCulture);
            }
        }
        
        public static string FitnessCategory_UserMedicals {
            get {
                return ResourceManager.GetString("FitnessCategory_UserMedicals", resourceCulture);
            }
        }
        
        public static string GpsReferencePoint_Location {
            get {
                return ResourceManager.GetString("GpsReferencePoint_Location", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint {
            get {
                return ResourceManager.GetString("GpsSamplePoint", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint_CenterPoint {
            get {
                return ResourceManager.GetString("GpsSamplePoint_CenterPoint", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint_DegreesFromCenter {
            get {
                return ResourceManager.GetString("GpsSamplePoint_DegreesFromCenter", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint_DistanceFromCenterKm {
            get {
                return ResourceManager.GetString("GpsSamplePoint_DistanceFromCenterKm", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint_Exception_LocationRequired {
            get {
                return ResourceManager.GetString("GpsSamplePoint_Exception_LocationRequired", resourceCulture);
            }
        }
        
        public static string GpsSamplePoint_Location {
            get {
                return ResourceManager.GetString("GpsSamplePoint_Location", resourceCulture);
            }
        }
        
        public static string GpsSamplePointController_NoMeasurementFoundException {
            get {
                return ResourceManager.GetString("GpsSamplePointController_NoMeasurementFoundException", resourceCulture);
            }
        }
        
        public static string GpsSamplePointRequest {
            get {
                return ResourceManager.GetString("GpsSamplePointRequest", resourceCulture);
            }
        }
        
        public static string GpsSamplePointRequest_Exception_LocationRequired {
            get {
                return ResourceManager.GetString("GpsSamplePointRequest_Exception_LocationRequired", resourceCulture);
            }
        }
        
        public static string GpsSamplePointRequest_Location {
            get {
                return ResourceManager.GetString("GpsSamplePointRequest_Location", resourceCulture);
            }
        }
        
        public static string GpsSamplePointRequests {
            get {
                return ResourceManager.GetString("GpsSamplePointRequests", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Activities_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Activities_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Admin_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Admin_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Administration_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Administration_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Assets_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Assets_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Default_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Default_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_DoseManagement_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_DoseManagement_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Events_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Events_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Instruments_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Instruments_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_People_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_People_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Reports_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Reports_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Setup_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Setup_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_Simulation_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_Simulation_Title", resourceCulture);
            }
        }
        
        public static string GroupMenuItem_SystemSetup_Title {
            get {
                return ResourceManager.GetString("GroupMenuItem_SystemSetup_Title", resourceCulture);
            }
        }
        
        public static string HostChangeEntry_SyncClientOriginator {
            get {
                return ResourceManager.GetString("HostChangeEntry_SyncClientOriginator", resourceCulture);
            }
        }
        
        public static string HttpEndpoint_AuthenticationType {
            get {
                return ResourceManager.GetString("HttpEndpoint_AuthenticationType", resourceCulture);
            }
        }
        
        public static string HttpEndpoint_Exception_HTTPEndpointsNeedTemplate {
            get {
                return ResourceManager.GetString("HttpEndpoint_Exception_HTTPEndpointsNeedTemplate", resourceCulture);
            }
        }
        
        public static string HttpEndpoint_State {
            get {
                return ResourceManager.GetString("HttpEndpoint_State", resourceCulture);
            }
        }
        
        public static string HttpEndpoint_Template {
            get {
                return ResourceManager.GetString("HttpEndpoint_Template", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_AccessToken {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_AccessToken", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_Exception_InvalidServerUrl {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_Exception_InvalidServerUrl", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_Exception_NameRequired {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_Exception_NameRequired", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_Exception_ServerUrlRequired {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_Exception_ServerUrlRequired", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_Name {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_Name", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_ServerUri {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_ServerUri", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_ServerUrl {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_ServerUrl", resourceCulture);
            }
        }
        
        public static string HttpOutboundEndpoint_State {
            get {
                return ResourceManager.GetString("HttpOutboundEndpoint_State", resourceCulture);
            }
        }
        
        public static string InboundEndpoint_IsAutoCreateSensorsEnabled {
            get {
                return ResourceManager.GetString("InboundEndpoint_IsAutoCreateSensorsEnabled", resourceCulture);
            }
        }
        
        public static string InboundEndpoint_ProviderName {
            get {
                return ResourceManager.GetString("InboundEndpoint_ProviderName", resourceCulture);
            }
        }
        
        public static string InboundEndpoint_SensorType {
            get {
                return ResourceManager.GetString("InboundEndpoint_SensorType", resourceCulture);
            }
        }
        
        public static string InboundEndpoint_SerialNo {
            get {
                return ResourceManager.GetString("InboundEndpoint_SerialNo", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_Asset {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_Asset", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_BatchMoveRecord {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_BatchMoveRecord", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_DateCreated {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_DateCreated", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_Index_Empty_PrimaryMessage {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_Index_Empty_PrimaryMessage", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_Index_Title {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_Index_Title", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_PreviousZone {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_PreviousZone", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_PromptValue_NotApplicable {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_PromptValue_NotApplicable", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_PromptValues {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_PromptValues", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_SensorResult {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_SensorResult", resourceCulture);
            }
        }
        
        public static string InstrumentMoveRecord_SensorResultDateUpdated {
            get {
                return ResourceManager.GetString("InstrumentMoveRecord_SensorResultDateUpdated", resourceCulture);
            }
        }
        
        public static string InvalidEmail {
            get {
                return ResourceManager.GetString("InvalidEmail", resourceCulture);
            }
        }
        
        public static string InvalidRoleName {
            get {
                return ResourceManager.GetString("InvalidRoleName", resourceCulture);
            }
        }
        
        public static string InvalidToken {
            get {
                return ResourceManager.GetString("InvalidToken", resourceCulture);
            }
        }
        
        public static string InvalidUserName {
            get {
                return ResourceManager.GetString("InvalidUserName", resourceCulture);
            }
        }
        
        public static string IssueEventTrigger_DefaultNameFormat {
            get {
                return ResourceManager.GetString("IssueEventTrigger_DefaultNameFormat", resourceCulture);
            }
        }
        
        public static string IssueEventTrigger_Exception_IssueCheckTypeNameRequired {
            get {
                return ResourceManager.GetString("IssueEventTrigger_Exception_IssueCheckTypeNameRequired", resourceCulture);
            }
        }
        
        public static string IssueEventTrigger_IssueCheckTypeName {
            get {
                return ResourceManager.GetString("IssueEventTrigger_IssueCheckTypeName", resourceCulture);
            }
        }
        
        public static string IssueReturnEventTrigger_IsBlocking {
            get {
                return ResourceManager.GetString("IssueReturnEventTrigger_IsBlocking", resourceCulture);
            }
        }
        
        public static string IssueReturnPrompt_Name {
            get {
                return ResourceManager.GetString("IssueReturnPrompt_Name", resourceCulture);
            }
        }
        
        public static string IssueReturnPrompt_Text {
            get {
                return ResourceManager.GetString("IssueReturnPrompt_Text", resourceCulture);
            }
        }
        
        public static string IssueReturnPromptConfiguration {
            get {
                return ResourceManager.GetString("IssueReturnPromptConfiguration", resourceCulture);
            }
        }
        
        public static string IssueReturnPromptConfiguration_Issue {
            get {
                return ResourceManager.GetString("IssueReturnPromptConfiguration_Issue", resourceCulture);
            }
        }
        
        public static string IssueReturnPromptConfiguration_Return {
            get {
                return ResourceManager.GetString("IssueReturnPromptConfiguration_Return", resourceCulture);
            }
        }
        
        public static string IssueReturnPrompts {
            get {
                return ResourceManager.GetString("IssueReturnPrompts", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Activity {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Activity", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_ApprovalBatchNo {
            get {
                return ResourceManager.GetString("IssueReturnRecord_ApprovalBatchNo", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_ApprovalStatus {
            get {
                return ResourceManager.GetString("IssueReturnRecord_ApprovalStatus", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Asset {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Asset", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_DateIssued {
            get {
                return ResourceManager.GetString("IssueReturnRecord_DateIssued", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_DateReturned {
            get {
                return ResourceManager.GetString("IssueReturnRecord_DateReturned", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Edit_Title {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Edit_Title", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_DateRequired {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_DateRequired", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_InvalidDateOrder {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_InvalidDateOrder", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_ReasonRequiredForAdjustment {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_ReasonRequiredForAdjustment", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_ReasonRequiredForManualReturns {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_ReasonRequiredForManualReturns", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_ReturnResultRequired {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_ReturnResultRequired", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_SensorRequired {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_SensorRequired", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Exception_UserRequired {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Exception_UserRequired", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IsClosed {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IsClosed", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IsOpen {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IsOpen", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IssuedBy {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IssuedBy", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IssueMoveRecord {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IssueMoveRecord", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IssueResult {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IssueResult", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IsTaskTransfer {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IsTaskTransfer", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_IsTransfer {
            get {
                return ResourceManager.GetString("IssueReturnRecord_IsTransfer", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_KioskIssueZone {
            get {
                return ResourceManager.GetString("IssueReturnRecord_KioskIssueZone", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_KioskReturnZone {
            get {
                return ResourceManager.GetString("IssueReturnRecord_KioskReturnZone", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Reason {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Reason", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_ReturnedBy {
            get {
                return ResourceManager.GetString("IssueReturnRecord_ReturnedBy", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_ReturnMoveRecord {
            get {
                return ResourceManager.GetString("IssueReturnRecord_ReturnMoveRecord", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_ReturnResult {
            get {
                return ResourceManager.GetString("IssueReturnRecord_ReturnResult", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Type {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Type", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_User {
            get {
                return ResourceManager.GetString("IssueReturnRecord_User", resourceCulture);
            }
        }
        
        public static string IssueReturnRecord_Zone {
            get {
                return ResourceManager.GetString("IssueReturnRecord_Zone", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_AmendmentImport {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_AmendmentImport", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_BadType {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_BadType", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_CouldNotFindEpdSensorTypeWithValue {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_CouldNotFindEpdSensorTypeWithValue", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_CouldNotFindUserWithUserNumber {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_CouldNotFindUserWithUserNumber", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_EmptySerialNumber {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_EmptySerialNumber", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_EmptyUser {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_EmptyUser", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_IncompatibleTask {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_IncompatibleTask", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_IncompatibleTaskForSensor {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_IncompatibleTaskForSensor", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_MissingHp10 {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_MissingHp10", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_MissingHpG {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_MissingHpG", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_MissingSerialNumber {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_MissingSerialNumber", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_SensorNotFound {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_SensorNotFound", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_Exception_TaskNotFound {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_Exception_TaskNotFound", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordImporter_IssueReturnImport {
            get {
                return ResourceManager.GetString("IssueReturnRecordImporter_IssueReturnImport", resourceCulture);
            }
        }
        
        public static string IssueReturnRecords {
            get {
                return ResourceManager.GetString("IssueReturnRecords", resourceCulture);
            }
        }
        
        public static string IssueReturnRecordTypeValidationRule_Exception_ManualIssueReturnRecordTypeChanged {
            get {
                return ResourceManager.GetString("IssueReturnRecordTypeValidationRule_Exception_ManualIssueReturnRecordTypeChanged", resourceCulture);
            }
        }
        
        public static string LabelPrinter_IsEnabled {
            get {
                return ResourceManager.GetString("LabelPrinter_IsEnabled", resourceCulture);
            }
        }
        
        public static string LabelPrinter_IsOnline {
            get {
                return ResourceManager.GetString("LabelPrinter_IsOnline", resourceCulture);
            }
        }
        
        public static string LabelPrinter_Name {
            get {
                return ResourceManager.GetString("LabelPrinter_Name", resourceCulture);
            }
        }
        
        public static string LabelPrinter_Templates {
            get {
                return ResourceManager.GetString("LabelPrinter_Templates", resourceCulture);
            }
        }
        
        public static string LabelPrinter_UniqueId {
            get {
                return ResourceManager.GetString("LabelPrinter_UniqueId", resourceCulture);
            }
        }
        
        public static string LabelPrinterTemplate_Name {
            get {
                return ResourceManager.GetString("LabelPrinterTemplate_Name", resourceCulture);
            }
        }
        
        public static string LabelPrinterTemplate_Template {
            get {
                return ResourceManager.GetString("LabelPrinterTemplate_Template", resourceCulture);
            }
        }
        
        public static string LabelPrinterTemplateFilter_Label {
            get {
                return ResourceManager.GetString("LabelPrinterTemplateFilter_Label", resourceCulture);
            }
        }
    }
}
