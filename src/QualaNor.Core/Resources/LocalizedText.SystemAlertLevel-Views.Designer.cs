namespace QualaNor.Core.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class LocalizedText {

        /// <summary>
        ///   Looks up a localized string similar to Alert level.
        /// </summary>
        public static string SystemAlertLevel {
            get {
                return ResourceManager.GetString("SystemAlertLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        public static string SystemAlertLevel_Color {
            get {
                return ResourceManager.GetString("SystemAlertLevel_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string SystemAlertLevel_Description {
            get {
                return ResourceManager.GetString("SystemAlertLevel_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A name is required..
        /// </summary>
        public static string SystemAlertLevel_Exception_NameRequired {
            get {
                return ResourceManager.GetString("SystemAlertLevel_Exception_NameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string SystemAlertLevel_Name {
            get {
                return ResourceManager.GetString("SystemAlertLevel_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Priority.
        /// </summary>
        public static string SystemAlertLevel_Priority {
            get {
                return ResourceManager.GetString("SystemAlertLevel_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High.
        /// </summary>
        public static string SystemAlertLevelPriority_High {
            get {
                return ResourceManager.GetString("SystemAlertLevelPriority_High", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Immediate.
        /// </summary>
        public static string SystemAlertLevelPriority_Immediate {
            get {
                return ResourceManager.GetString("SystemAlertLevelPriority_Immediate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low.
        /// </summary>
        public static string SystemAlertLevelPriority_Low {
            get {
                return ResourceManager.GetString("SystemAlertLevelPriority_Low", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string SystemAlertLevelPriority_Normal {
            get {
                return ResourceManager.GetString("SystemAlertLevelPriority_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Urgent.
        /// </summary>
        public static string SystemAlertLevelPriority_Urgent {
            get {
                return ResourceManager.GetString("SystemAlertLevelPriority_Urgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert levels.
        /// </summary>
        public static string SystemAlertLevels {
            get {
                return ResourceManager.GetString("SystemAlertLevels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alerts.
        /// </summary>
        public static string SystemAlerts {
            get {
                return ResourceManager.GetString("SystemAlerts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Events.
        /// </summary>
        public static string SystemMenuName_Events {
            get {
                return ResourceManager.GetString("SystemMenuName_Events", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BraviTra ID.
        /// </summary>
        public static string SystemMenuName_MeltaVio {
            get {
                return ResourceManager.GetString("SystemMenuName_MeltaVio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag.
        /// </summary>
        public static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value is required..
        /// </summary>
        public static string Tag_Exception_ValueRequired {
            get {
                return ResourceManager.GetString("Tag_Exception_ValueRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string Tag_Value {
            get {
                return ResourceManager.GetString("Tag_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comparison type.
        /// </summary>
        public static string TagsAssetMoveCriterion_ComparisonType {
            get {
                return ResourceManager.GetString("TagsAssetMoveCriterion_ComparisonType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exactly 1 value is required..
        /// </summary>
        public static string TagsAssetMoveCriterion_Exception_SingleValueOnly {
            get {
                return ResourceManager.GetString("TagsAssetMoveCriterion_Exception_SingleValueOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least 1 value is required..
        /// </summary>
        public static string TagsAssetMoveCriterion_Exception_ValueRequired {
            get {
                return ResourceManager.GetString("TagsAssetMoveCriterion_Exception_ValueRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string TagsAssetMoveCriterion_Value {
            get {
                return ResourceManager.GetString("TagsAssetMoveCriterion_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host should be an IP address or a registered host name.
        /// </summary>
        public static string TcpClientEndpoint_Exception_HostInvalid {
            get {
                return ResourceManager.GetString("TcpClientEndpoint_Exception_HostInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host.
        /// </summary>
        public static string TcpClientEndpoint_Host {
            get {
                return ResourceManager.GetString("TcpClientEndpoint_Host", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption key.
        /// </summary>
        public static string TcpEndpoint_EncryptionKey {
            get {
                return ResourceManager.GetString("TcpEndpoint_EncryptionKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption.
        /// </summary>
        public static string TcpEndpoint_EncryptionType {
            get {
                return ResourceManager.GetString("TcpEndpoint_EncryptionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port must be between 1 and 65535..
        /// </summary>
        public static string TcpEndpoint_Exception_PortOutOfRange {
            get {
                return ResourceManager.GetString("TcpEndpoint_Exception_PortOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port.
        /// </summary>
        public static string TcpEndpoint_Port {
            get {
                return ResourceManager.GetString("TcpEndpoint_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string TcpEndpoint_State {
            get {
                return ResourceManager.GetString("TcpEndpoint_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Faulted.
        /// </summary>
        public static string TcpEndpointState_Faulted {
            get {
                return ResourceManager.GetString("TcpEndpointState_Faulted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Started.
        /// </summary>
        public static string TcpEndpointState_Started {
            get {
                return ResourceManager.GetString("TcpEndpointState_Started", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        public static string TcpEndpointState_Starting {
            get {
                return ResourceManager.GetString("TcpEndpointState_Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped.
        /// </summary>
        public static string TcpEndpointState_Stopped {
            get {
                return ResourceManager.GetString("TcpEndpointState_Stopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session.
        /// </summary>
        public static string TelemetrySession {
            get {
                return ResourceManager.GetString("TelemetrySession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assets.
        /// </summary>
        public static string TelemetrySession_Assets {
            get {
                return ResourceManager.GetString("TelemetrySession_Assets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date ended.
        /// </summary>
        public static string TelemetrySession_DateEnded {
            get {
                return ResourceManager.GetString("TelemetrySession_DateEnded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date started.
        /// </summary>
        public static string TelemetrySession_DateStarted {
            get {
                return ResourceManager.GetString("TelemetrySession_DateStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone.
        /// </summary>
        public static string TelemetrySession_Zone {
            get {
                return ResourceManager.GetString("TelemetrySession_Zone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Telemetry sessions.
        /// </summary>
        public static string TelemetrySessions {
            get {
                return ResourceManager.GetString("TelemetrySessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value is required..
        /// </summary>
        public static string TextFieldValue_Exception_ValueRequired {
            get {
                return ResourceManager.GetString("TextFieldValue_Exception_ValueRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string TextFieldValue_Value_Description {
            get {
                return ResourceManager.GetString("TextFieldValue_Value_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least 1 value is required..
        /// </summary>
        public static string TextRoutineTestFieldValue_Exception_ValueRequired {
            get {
                return ResourceManager.GetString("TextRoutineTestFieldValue_Exception_ValueRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string TextRoutineTestFieldValue_Value_Description {
            get {
                return ResourceManager.GetString("TextRoutineTestFieldValue_Value_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event on {0}.
        /// </summary>
        public static string ThresholdEventTrigger_DefaultNameFormat {
            get {
                return ResourceManager.GetString("ThresholdEventTrigger_DefaultNameFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to , .
        /// </summary>
        public static string ThresholdEventTrigger_DescriptionJoinConjunction {
            get {
                return ResourceManager.GetString("ThresholdEventTrigger_DescriptionJoinConjunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical operator.
        /// </summary>
        public static string ThresholdEventTrigger_LogicalOperator {
            get {
                return ResourceManager.GetString("ThresholdEventTrigger_LogicalOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No conditions have been met.
        /// </summary>
        public static string ThresholdEventTrigger_NoConditionsMet {
            get {
                return ResourceManager.GetString("ThresholdEventTrigger_NoConditionsMet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate an event on assets that are {0} {1} {2} {3}.
        /// </summary>
        public static string ThresholdEventTriggerCriterion_EventDescriptionFormat {
            get {
                return ResourceManager.GetString("ThresholdEventTriggerCriterion_EventDescriptionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate an event on assets that are {0} {1} {2}.
        /// </summary>
        public static string ThresholdEventTriggerCriterion_EventDescriptionFormat_NoUnits {
            get {
                return ResourceManager.GetString("ThresholdEventTriggerCriterion_EventDescriptionFormat_NoUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset.
        /// </summary>
        public static string TldAssignment_Asset {
            get {
                return ResourceManager.GetString("TldAssignment_Asset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose {0}.
        /// </summary>
        public static string TldAssignment_Dose {
            get {
                return ResourceManager.GetString("TldAssignment_Dose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string TldAssignment_Status {
            get {
                return ResourceManager.GetString("TldAssignment_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Damaged.
        /// </summary>
        public static string TldStatus_Damaged {
            get {
                return ResourceManager.GetString("TldStatus_Damaged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estimate.
        /// </summary>
        public static string TldStatus_Estimate {
            get {
                return ResourceManager.GetString("TldStatus_Estimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lost.
        /// </summary>
        public static string TldStatus_Lost {
            get {
                return ResourceManager.GetString("TldStatus_Lost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An access token is required.
        /// </summary>
        public static string TokenControl_AccessTokenRequired {
            get {
                return ResourceManager.GetString("TokenControl_AccessTokenRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The access token has expired..
        /// </summary>
        public static string TokenControl_ExpiredAccessToken {
            get {
                return ResourceManager.GetString("TokenControl_ExpiredAccessToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The access token is expired or invalid..
        /// </summary>
        public static string TokenControl_InvalidAccessToken {
            get {
                return ResourceManager.GetString("TokenControl_InvalidAccessToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell phone number.
        /// </summary>
        public static string User_CellPhoneNumber {
            get {
                return ResourceManager.GetString("User_CellPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comments.
        /// </summary>
        public static string User_Comments {
            get {
                return ResourceManager.GetString("User_Comments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Company.
        /// </summary>
        public static string User_Company {
            get {
                return ResourceManager.GetString("User_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classified date.
        /// </summary>
        public static string User_DateClassified {
            get {
                return ResourceManager.GetString("User_DateClassified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Declassified date.
        /// </summary>
        public static string User_DateDeclassified {
            get {
                return ResourceManager.GetString("User_DateDeclassified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Day dose limit.
        /// </summary>
        public static string User_DayDoseLimit {
            get {
                return ResourceManager.GetString("User_DayDoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Department.
        /// </summary>
        public static string User_Department {
            get {
                return ResourceManager.GetString("User_Department", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date of birth.
        /// </summary>
        public static string User_DoB {
            get {
                return ResourceManager.GetString("User_DoB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User dose limit.
        /// </summary>
        public static string User_DoseLimit {
            get {
                return ResourceManager.GetString("User_DoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exempt from new dosimeter entry.
        /// </summary>
        public static string User_Edit_Field_Option_InhibitEntry_Disabled {
            get {
                return ResourceManager.GetString("User_Edit_Field_Option_InhibitEntry_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require a dosimeter.
        /// </summary>
        public static string User_Edit_Field_Option_InhibitEntry_Enabled {
            get {
                return ResourceManager.GetString("User_Edit_Field_Option_InhibitEntry_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email address.
        /// </summary>
        public static string User_EmailAddress {
            get {
                return ResourceManager.GetString("User_EmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End date.
        /// </summary>
        public static string User_EndDate {
            get {
                return ResourceManager.GetString("User_EndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned and declassified dates must match..
        /// </summary>
        public static string User_Exception_DateClassifiedAndNonMatchingOtherClassifiedProperties {
            get {
                return ResourceManager.GetString("User_Exception_DateClassifiedAndNonMatchingOtherClassifiedProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classified date needs to be before declassified date..
        /// </summary>
        public static string User_Exception_DateClassifiedCannotBeAfterDateDeclassified {
            get {
                return ResourceManager.GetString("User_Exception_DateClassifiedCannotBeAfterDateDeclassified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classified date cannot be in the future..
        /// </summary>
        public static string User_Exception_DateClassifiedCannotBeInFuture {
            get {
                return ResourceManager.GetString("User_Exception_DateClassifiedCannotBeInFuture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned date is required when the classified date is provided..
        /// </summary>
        public static string User_Exception_DateClassifiedRequired {
            get {
                return ResourceManager.GetString("User_Exception_DateClassifiedRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date of birth is requiredwhen the identifier is unique..
        /// </summary>
        public static string User_Exception_DOBRequired {
            get {
                return ResourceManager.GetString("User_Exception_DOBRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A role is required..
        /// </summary>
        public static string User_Exception_RoleRequired {
            get {
                return ResourceManager.GetString("User_Exception_RoleRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users need to have a first or last name..
        /// </summary>
        public static string User_Exception_UsersNeedAFirstOrLastName {
            get {
                return ResourceManager.GetString("User_Exception_UsersNeedAFirstOrLastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First name.
        /// </summary>
        public static string User_FirstName {
            get {
                return ResourceManager.GetString("User_FirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full name.
        /// </summary>
        public static string User_FullName {
            get {
                return ResourceManager.GetString("User_FullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gender.
        /// </summary>
        public static string User_Gender {
            get {
                return ResourceManager.GetString("User_Gender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dosimeter requirement.
        /// </summary>
        public static string User_InhibitEntry {
            get {
                return ResourceManager.GetString("User_InhibitEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This user will not be asked to enter a dosimeter ID when they enter a survey area..
        /// </summary>
        public static string User_InhibitEntry_HelpText_Disabled {
            get {
                return ResourceManager.GetString("User_InhibitEntry_HelpText_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This user will be required to enter a dosimeter ID when they enter a survey area..
        /// </summary>
        public static string User_InhibitEntry_HelpText_Enabled {
            get {
                return ResourceManager.GetString("User_InhibitEntry_HelpText_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initials.
        /// </summary>
        public static string User_Initials {
            get {
                return ResourceManager.GetString("User_Initials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned.
        /// </summary>
        public static string User_IsClassified {
            get {
                return ResourceManager.GetString("User_IsClassified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string User_IsEnabled {
            get {
                return ResourceManager.GetString("User_IsEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last name.
        /// </summary>
        public static string User_LastName {
            get {
                return ResourceManager.GetString("User_LastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is a legal dose-accounting dosimeter.
        /// </summary>
        public static string User_LegalDoseAccounting {
            get {
                return ResourceManager.GetString("User_LegalDoseAccounting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medicals.
        /// </summary>
        public static string User_Medicals {
            get {
                return ResourceManager.GetString("User_Medicals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Middle name.
        /// </summary>
        public static string User_MiddleName {
            get {
                return ResourceManager.GetString("User_MiddleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Month dose limit.
        /// </summary>
        public static string User_MonthDoseLimit {
            get {
                return ResourceManager.GetString("User_MonthDoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notification.
        /// </summary>
        public static string User_Notification {
            get {
                return ResourceManager.GetString("User_Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NRRW status.
        /// </summary>
        public static string User_NrrwStatus {
            get {
                return ResourceManager.GetString("User_NrrwStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Occupational category.
        /// </summary>
        public static string User_OccupationalCategory {
            get {
                return ResourceManager.GetString("User_OccupationalCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Photo.
        /// </summary>
        public static string User_Photo {
            get {
                return ResourceManager.GetString("User_Photo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIN.
        /// </summary>
        public static string User_Pin {
            get {
                return ResourceManager.GetString("User_Pin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualifications.
        /// </summary>
        public static string User_Qualifications {
            get {
                return ResourceManager.GetString("User_Qualifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quarter dose limit.
        /// </summary>
        public static string User_QuarterDoseLimit {
            get {
                return ResourceManager.GetString("User_QuarterDoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role.
        /// </summary>
        public static string User_Role {
            get {
                return ResourceManager.GetString("User_Role", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secondary ID.
        /// </summary>
        public static string User_SecondaryId {
            get {
                return ResourceManager.GetString("User_SecondaryId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned date.
        /// </summary>
        public static string User_StartDate {
            get {
                return ResourceManager.GetString("User_StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string User_Tags {
            get {
                return ResourceManager.GetString("User_Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        public static string User_Title {
            get {
                return ResourceManager.GetString("User_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical expiry.
        /// </summary>
        public static string User_UserMedical_ExaminationExpiryDate {
            get {
                return ResourceManager.GetString("User_UserMedical_ExaminationExpiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User number.
        /// </summary>
        public static string User_UserNumber {
            get {
                return ResourceManager.GetString("User_UserNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Worker type.
        /// </summary>
        public static string User_WorkerType {
            get {
                return ResourceManager.GetString("User_WorkerType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Year dose limit.
        /// </summary>
        public static string User_YearDoseLimit {
            get {
                return ResourceManager.GetString("User_YearDoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User already has a password set.
        /// </summary>
        public static string UserAlreadyHasPassword {
            get {
                return ResourceManager.GetString("UserAlreadyHasPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User is already in role.
        /// </summary>
        public static string UserAlreadyInRole {
            get {
                return ResourceManager.GetString("UserAlreadyInRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User number is required in order to import users.
        /// </summary>
        public static string UserImporter_Exception_MissingId {
            get {
                return ResourceManager.GetString("UserImporter_Exception_MissingId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple active users found with the provided user number..
        /// </summary>
        public static string UserImporter_Exception_MultipleUsersWithSameValue {
            get {
                return ResourceManager.GetString("UserImporter_Exception_MultipleUsersWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Occupational category.
        /// </summary>
        public static string UserIndexFilter_OccupationalCategory {
            get {
                return ResourceManager.GetString("UserIndexFilter_OccupationalCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag.
        /// </summary>
        public static string UserIndexFilter_Tag {
            get {
                return ResourceManager.GetString("UserIndexFilter_Tag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User lockout is not enabled.
        /// </summary>
        public static string UserLockoutNotEnabled {
            get {
                return ResourceManager.GetString("UserLockoutNotEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical.
        /// </summary>
        public static string UserMedical {
            get {
                return ResourceManager.GetString("UserMedical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date entered.
        /// </summary>
        public static string UserMedical_DateCreated {
            get {
                return ResourceManager.GetString("UserMedical_DateCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deemed date.
        /// </summary>
        public static string UserMedical_DeemedDate {
            get {
                return ResourceManager.GetString("UserMedical_DeemedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Examination date.
        /// </summary>
        public static string UserMedical_ExaminationDate {
            get {
                return ResourceManager.GetString("UserMedical_ExaminationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiry date.
        /// </summary>
        public static string UserMedical_ExaminationExpiryDate {
            get {
                return ResourceManager.GetString("UserMedical_ExaminationExpiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical needs a deemed date..
        /// </summary>
        public static string UserMedical_Exception_DeemedDateRequired {
            get {
                return ResourceManager.GetString("UserMedical_Exception_DeemedDateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fitness categories should be provided only once..
        /// </summary>
        public static string UserMedical_Exception_DuplicateFitnessCategories {
            get {
                return ResourceManager.GetString("UserMedical_Exception_DuplicateFitnessCategories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Examination date cannot be in the future..
        /// </summary>
        public static string UserMedical_Exception_ExaminationDateInFuture {
            get {
                return ResourceManager.GetString("UserMedical_Exception_ExaminationDateInFuture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical needs an examination date..
        /// </summary>
        public static string UserMedical_Exception_ExaminationDateRequired {
            get {
                return ResourceManager.GetString("UserMedical_Exception_ExaminationDateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiry date must fall after examination date..
        /// </summary>
        public static string UserMedical_Exception_ExaminationExpiryDateBeforeExaminationDate {
            get {
                return ResourceManager.GetString("UserMedical_Exception_ExaminationExpiryDateBeforeExaminationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical needs an examination expiry date..
        /// </summary>
        public static string UserMedical_Exception_ExaminationExpiryDateRequired {
            get {
                return ResourceManager.GetString("UserMedical_Exception_ExaminationExpiryDateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical is expected to have a user..
        /// </summary>
        public static string UserMedical_Exception_UserRequired {
            get {
                return ResourceManager.GetString("UserMedical_Exception_UserRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fitness categories.
        /// </summary>
        public static string UserMedical_FitnessCategories {
            get {
                return ResourceManager.GetString("UserMedical_FitnessCategories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expired.
        /// </summary>
        public static string UserMedical_IsExpired {
            get {
                return ResourceManager.GetString("UserMedical_IsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medical type.
        /// </summary>
        public static string UserMedical_MedicalExamType {
            get {
                return ResourceManager.GetString("UserMedical_MedicalExamType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string UserMedical_User {
            get {
                return ResourceManager.GetString("UserMedical_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fitness category to remark on is missing..
        /// </summary>
        public static string UserMedicalFitnessCategoryRelationship_Exception_MissingFitnessCategory {
            get {
                return ResourceManager.GetString("UserMedicalFitnessCategoryRelationship_Exception_MissingFitnessCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remark needed when the there are 2 or more fitness categories..
        /// </summary>
        public static string UserMedicalFitnessCategoryRelationship_Exception_RemarkRequired {
            get {
                return ResourceManager.GetString("UserMedicalFitnessCategoryRelationship_Exception_RemarkRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remark.
        /// </summary>
        public static string UserMedicalFitnessCategoryRelationship_Remark {
            get {
                return ResourceManager.GetString("UserMedicalFitnessCategoryRelationship_Remark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medicals.
        /// </summary>
        public static string UserMedicals {
            get {
                return ResourceManager.GetString("UserMedicals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string UserNotification_Email {
            get {
                return ResourceManager.GetString("UserNotification_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email and SMS.
        /// </summary>
        public static string UserNotification_EmailAndSMS {
            get {
                return ResourceManager.GetString("UserNotification_EmailAndSMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No notification.
        /// </summary>
        public static string UserNotification_None {
            get {
                return ResourceManager.GetString("UserNotification_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS.
        /// </summary>
        public static string UserNotification_SMS {
            get {
                return ResourceManager.GetString("UserNotification_SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User is not in role.
        /// </summary>
        public static string UserNotInRole {
            get {
                return ResourceManager.GetString("UserNotInRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No passbooks.
        /// </summary>
        public static string UserPassbookRecord_PaginatorTemplate_Empty {
            get {
                return ResourceManager.GetString("UserPassbookRecord_PaginatorTemplate_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive passbook.
        /// </summary>
        public static string UserPassbookRecordPaginator_Actions_ReceivePassbook {
            get {
                return ResourceManager.GetString("UserPassbookRecordPaginator_Actions_ReceivePassbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dispatch passbook.
        /// </summary>
        public static string UserPassbookRecordPaginator_Actions_SendOutPassbook {
            get {
                return ResourceManager.GetString("UserPassbookRecordPaginator_Actions_SendOutPassbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualification.
        /// </summary>
        public static string UserQualification {
            get {
                return ResourceManager.GetString("UserQualification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date qualified.
        /// </summary>
        public static string UserQualification_DateQualified {
            get {
                return ResourceManager.GetString("UserQualification_DateQualified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualified date cannot be in the future..
        /// </summary>
        public static string UserQualification_Exception_DateQualifiedInFuture {
            get {
                return ResourceManager.GetString("UserQualification_Exception_DateQualifiedInFuture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualification needs a qualified date to specify when the qualification was obtained..
        /// </summary>
        public static string UserQualification_Exception_DateQualifiedRequired {
            get {
                return ResourceManager.GetString("UserQualification_Exception_DateQualifiedRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualification needs a type in order to specify which qualification was obtained..
        /// </summary>
        public static string UserQualification_Exception_TypeRequired {
            get {
                return ResourceManager.GetString("UserQualification_Exception_TypeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualification is expected to have a user..
        /// </summary>
        public static string UserQualification_Exception_UserRequired {
            get {
                return ResourceManager.GetString("UserQualification_Exception_UserRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiry date.
        /// </summary>
        public static string UserQualification_ExpiryDate {
            get {
                return ResourceManager.GetString("UserQualification_ExpiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string UserQualification_IsActive {
            get {
                return ResourceManager.GetString("UserQualification_IsActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expired.
        /// </summary>
        public static string UserQualification_IsExpired {
            get {
                return ResourceManager.GetString("UserQualification_IsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual expiry date.
        /// </summary>
        public static string UserQualification_ManualExpiryDate {
            get {
                return ResourceManager.GetString("UserQualification_ManualExpiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string UserQualification_Type {
            get {
                return ResourceManager.GetString("UserQualification_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string UserQualification_User {
            get {
                return ResourceManager.GetString("UserQualification_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find a qualification type with code &quot;{0}&quot;..
        /// </summary>
        public static string UserQualificationImporter_Exception_CouldNotFindQualificationTypeWithCode {
            get {
                return ResourceManager.GetString("UserQualificationImporter_Exception_CouldNotFindQualificationTypeWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find a user with user number &quot;{0}&quot;..
        /// </summary>
        public static string UserQualificationImporter_Exception_CouldNotFindUserWithUserNumber {
            get {
                return ResourceManager.GetString("UserQualificationImporter_Exception_CouldNotFindUserWithUserNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The qualification code is required in order to import user qualifications..
        /// </summary>
        public static string UserQualificationImporter_Exception_MissingQualificationTypeCode {
            get {
                return ResourceManager.GetString("UserQualificationImporter_Exception_MissingQualificationTypeCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user number is required in order to import user qualifications..
        /// </summary>
        public static string UserQualificationImporter_Exception_MissingUserNumber {
            get {
                return ResourceManager.GetString("UserQualificationImporter_Exception_MissingUserNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple active qualification types found with the provided qualification code..
        /// </summary>
        public static string UserQualificationImporter_Exception_MultipleQualificationTypesWithSameValue {
            get {
                return ResourceManager.GetString("UserQualificationImporter_Exception_MultipleQualificationTypesWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qualifications.
        /// </summary>
        public static string UserQualifications {
            get {
                return ResourceManager.GetString("UserQualifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dr.
        /// </summary>
        public static string UserTitle_Dr {
            get {
                return ResourceManager.GetString("UserTitle_Dr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lady.
        /// </summary>
        public static string UserTitle_Lady {
            get {
                return ResourceManager.GetString("UserTitle_Lady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lord.
        /// </summary>
        public static string UserTitle_Lord {
            get {
                return ResourceManager.GetString("UserTitle_Lord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Miss.
        /// </summary>
        public static string UserTitle_Miss {
            get {
                return ResourceManager.GetString("UserTitle_Miss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mr.
        /// </summary>
        public static string UserTitle_Mr {
            get {
                return ResourceManager.GetString("UserTitle_Mr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mrs.
        /// </summary>
        public static string UserTitle_Mrs {
            get {
                return ResourceManager.GetString("UserTitle_Mrs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ms.
        /// </summary>
        public static string UserTitle_Ms {
            get {
                return ResourceManager.GetString("UserTitle_Ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string UserTitle_None {
            get {
                return ResourceManager.GetString("UserTitle_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prof.
        /// </summary>
        public static string UserTitle_Prof {
            get {
                return ResourceManager.GetString("UserTitle_Prof", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rev.
        /// </summary>
        public static string UserTitle_Rev {
            get {
                return ResourceManager.GetString("UserTitle_Rev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sis.
        /// </summary>
        public static string UserTitle_Sis {
            get {
                return ResourceManager.GetString("UserTitle_Sis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The secondary ID &quot;{0}&quot; is already in use. Please enter a different value..
        /// </summary>
        public static string UserValidator_DuplicateSecondaryId_ExceptionFormat {
            get {
                return ResourceManager.GetString("UserValidator_DuplicateSecondaryId_ExceptionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date declassified must be before the end of the month..
        /// </summary>
        public static string UserValidator_Exception_DateDeclassifiedBeforeEndOfMonth {
            get {
                return ResourceManager.GetString("UserValidator_Exception_DateDeclassifiedBeforeEndOfMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date declassified is required..
        /// </summary>
        public static string UserValidator_Exception_DateDeclassifiedRequired {
            get {
                return ResourceManager.GetString("UserValidator_Exception_DateDeclassifiedRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The email address &quot;{0}&quot; is already in use. Please enter a different value..
        /// </summary>
        public static string UserValidator_ExceptionFormat_DuplicateEmailAddress {
            get {
                return ResourceManager.GetString("UserValidator_ExceptionFormat_DuplicateEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A user with the same name and birth date is already registered. Please enter a different (legal) value..
        /// </summary>
        public static string UserValidator_ExceptionFormat_DuplicateUserNameAndDoB {
            get {
                return ResourceManager.GetString("UserValidator_ExceptionFormat_DuplicateUserNameAndDoB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user number &quot;{0}&quot; is already in use. Please enter a different value..
        /// </summary>
        public static string UserValidator_ExceptionFormat_DuplicateUserNumber {
            get {
                return ResourceManager.GetString("UserValidator_ExceptionFormat_DuplicateUserNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A date of birth is required when the user&apos;s full name is already in use or to identify users using the same name, please provide a date of birth..
        /// </summary>
        public static string UserValidator_ExceptionFormat_NoUserDoBSet {
            get {
                return ResourceManager.GetString("UserValidator_ExceptionFormat_NoUserDoBSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create your boolean routine test field to set parameters, presentation options, statistical analysis, and more..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddBooleanField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddBooleanField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Boolean.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddBooleanField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddBooleanField_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select to dates with specified parameters and calculate intervals between tests..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddDateOnlyField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddDateOnlyField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date only.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddDateOnlyField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddDateOnlyField_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create your multi-option routine test field to set parameters, option choices, reference tables, and more..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddMultiOptionField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddMultiOptionField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multi-option.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddMultiOptionField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddMultiOptionField_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create your numeric routine test field to set parameters, units of measurement, range limits, and more..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddNumericField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddNumericField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddNumericField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddNumericField_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create your option routine test field to set parameters, presentation options, reference tables, and more..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddOptionField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddOptionField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddOptionField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddOptionField_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create your text routine test field..
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddTextField_Description {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddTextField_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string Views_RoutineTestFieldDefinition_Edit_AddTextField_Title {
            get {
                return ResourceManager.GetString("Views_RoutineTestFieldDefinition_Edit_AddTextField_Title", resourceCulture);
            }
        }
    }
}
