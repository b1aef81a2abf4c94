namespace QualaNor.Core.Resources {
    using System;

    public partial class LocalizedText {
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Sensor Type Id&apos; cannot be changed..
        /// </summary>
        public static string CustomProviderDefinition_Exception_SensorTypeIdCannotBeChanged {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_Exception_SensorTypeIdCannotBeChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Sensor Type Id&apos; cannot be empty..
        /// </summary>
        public static string CustomProviderDefinition_Exception_SensorTypeIdRequired {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_Exception_SensorTypeIdRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Enabled.
        /// </summary>
        public static string CustomProviderDefinition_IsEnabled {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_IsEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Json.
        /// </summary>
        public static string CustomProviderDefinition_Json {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_Json", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string CustomProviderDefinition_Name {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poll Interval.
        /// </summary>
        public static string CustomProviderDefinition_PollInterval {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_PollInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor Type.
        /// </summary>
        public static string CustomProviderDefinition_SensorType {
            get {
                return ResourceManager.GetString("CustomProviderDefinition_SensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Providers.
        /// </summary>
        public static string CustomProviderDefinitions {
            get {
                return ResourceManager.GetString("CustomProviderDefinitions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string CustomProviderType {
            get {
                return ResourceManager.GetString("CustomProviderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modbus.
        /// </summary>
        public static string CustomProviderType_Modbus {
            get {
                return ResourceManager.GetString("CustomProviderType_Modbus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Resource.
        /// </summary>
        public static string CustomResource {
            get {
                return ResourceManager.GetString("CustomResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Value.
        /// </summary>
        public static string CustomResource_DefaultValue {
            get {
                return ResourceManager.GetString("CustomResource_DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A resource string cannot have more than 10 placeholders..
        /// </summary>
        public static string CustomResource_Exception_ExcessiveParameterCount {
            get {
                return ResourceManager.GetString("CustomResource_Exception_ExcessiveParameterCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The placeholders in a resource string must be sequentially numbered. For instance, it cannot have both &apos;{0}&apos; and &apos;{2}&apos; but it can have &apos;{0}&apos; and &apos;{1}&apos;..
        /// </summary>
        public static string CustomResource_Exception_InvalidFormat {
            get {
                return ResourceManager.GetString("CustomResource_Exception_InvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customized.
        /// </summary>
        public static string CustomResource_IsCustomized {
            get {
                return ResourceManager.GetString("CustomResource_IsCustomized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Customized.
        /// </summary>
        public static string CustomResource_IsCustomized_False {
            get {
                return ResourceManager.GetString("CustomResource_IsCustomized_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customized.
        /// </summary>
        public static string CustomResource_IsCustomized_True {
            get {
                return ResourceManager.GetString("CustomResource_IsCustomized_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string CustomResource_IsDefault {
            get {
                return ResourceManager.GetString("CustomResource_IsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Key.
        /// </summary>
        public static string CustomResource_Key {
            get {
                return ResourceManager.GetString("CustomResource_Key", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string CustomResource_Value {
            get {
                return ResourceManager.GetString("CustomResource_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Resources.
        /// </summary>
        public static string CustomResources {
            get {
                return ResourceManager.GetString("CustomResources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The type property must be set to the group name of an existing sensor type with Group Type &quot;Custom&quot; and Is Custom Created &quot;true&quot;..
        /// </summary>
        public static string CustomSensorType_Exception_InvalidType {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_InvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor value must have a non-null name..
        /// </summary>
        public static string CustomSensorType_Exception_MeasurementPropertyRequired {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_MeasurementPropertyRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measurement must have a non-null type..
        /// </summary>
        public static string CustomSensorType_Exception_MeasurementTypeRequired {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_MeasurementTypeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once created, the name of a custom sensor type cannot be changed..
        /// </summary>
        public static string CustomSensorType_Exception_NameIsImmutable {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_NameIsImmutable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The display names on all of a custom sensor type&apos;s measurements must be unique. There is an duplicate display name..
        /// </summary>
        public static string CustomSensorType_Exception_UniqueDisplayNameRequired {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_UniqueDisplayNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The names on all of a custom sensor type&apos;s measurements must be unique. There is an duplicate name..
        /// </summary>
        public static string CustomSensorType_Exception_UniqueNameRequired {
            get {
                return ResourceManager.GetString("CustomSensorType_Exception_UniqueNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication.
        /// </summary>
        public static string DashboardIndexFilter_IsTransmitting {
            get {
                return ResourceManager.GetString("DashboardIndexFilter_IsTransmitting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Updates.
        /// </summary>
        public static string DashboardIndexFilter_IsTransmitting_False {
            get {
                return ResourceManager.GetString("DashboardIndexFilter_IsTransmitting_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string DashboardIndexFilter_IsTransmitting_Null {
            get {
                return ResourceManager.GetString("DashboardIndexFilter_IsTransmitting_Null", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receiving Updates.
        /// </summary>
        public static string DashboardIndexFilter_IsTransmitting_True {
            get {
                return ResourceManager.GetString("DashboardIndexFilter_IsTransmitting_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is required.
        /// </summary>
        public static string DateOnlyFieldValue_Exception_ValueRequired {
            get {
                return ResourceManager.GetString("DateOnlyFieldValue_Exception_ValueRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only used for Date Only fields.
        /// </summary>
        public static string DateOnlyFieldValue_Value_Description {
            get {
                return ResourceManager.GetString("DateOnlyFieldValue_Value_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Days.
        /// </summary>
        public static string DateTimeIntervalUnit_Day {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hours.
        /// </summary>
        public static string DateTimeIntervalUnit_Hour {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minutes.
        /// </summary>
        public static string DateTimeIntervalUnit_Minute {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Minute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Months.
        /// </summary>
        public static string DateTimeIntervalUnit_Month {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Month", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Seconds.
        /// </summary>
        public static string DateTimeIntervalUnit_Second {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Second", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Years.
        /// </summary>
        public static string DateTimeIntervalUnit_Year {
            get {
                return ResourceManager.GetString("DateTimeIntervalUnit_Year", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Created.
        /// </summary>
        public static string DbEntity_DateCreated {
            get {
                return ResourceManager.GetString("DbEntity_DateCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachments.
        /// </summary>
        public static string DbEntityComment_Attachments {
            get {
                return ResourceManager.GetString("DbEntityComment_Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commenter.
        /// </summary>
        public static string DbEntityComment_Commenter {
            get {
                return ResourceManager.GetString("DbEntityComment_Commenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment.
        /// </summary>
        public static string DbEntityComment_Content {
            get {
                return ResourceManager.GetString("DbEntityComment_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commenter must be null..
        /// </summary>
        public static string DbEntityComment_Exception_CommenterMustBeNull {
            get {
                return ResourceManager.GetString("DbEntityComment_Exception_CommenterMustBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commenter is required..
        /// </summary>
        public static string DbEntityComment_Exception_CommenterRequired {
            get {
                return ResourceManager.GetString("DbEntityComment_Exception_CommenterRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content is required..
        /// </summary>
        public static string DbEntityComment_Exception_ContentRequired {
            get {
                return ResourceManager.GetString("DbEntityComment_Exception_ContentRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entity is required..
        /// </summary>
        public static string DbEntityComment_Exception_EntityRequired {
            get {
                return ResourceManager.GetString("DbEntityComment_Exception_EntityRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Pinned.
        /// </summary>
        public static string DbEntityComment_IsPinned {
            get {
                return ResourceManager.GetString("DbEntityComment_IsPinned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment is required..
        /// </summary>
        public static string DbEntityCommentFileEntity_Exception_CommentRequired {
            get {
                return ResourceManager.GetString("DbEntityCommentFileEntity_Exception_CommentRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset ID cannot be changed..
        /// </summary>
        public static string DbEntityCommentValidator_AssetIdCannotBeChanged_Exception {
            get {
                return ResourceManager.GetString("DbEntityCommentValidator_AssetIdCannotBeChanged_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commenter ID cannot be changed..
        /// </summary>
        public static string DbEntityCommentValidator_CommenterIdCannotBeChanged_Exception {
            get {
                return ResourceManager.GetString("DbEntityCommentValidator_CommenterIdCannotBeChanged_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot edit another user&apos;s comment..
        /// </summary>
        public static string DbEntityCommentValidator_EditAnotherUsersComment_Exception {
            get {
                return ResourceManager.GetString("DbEntityCommentValidator_EditAnotherUsersComment_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Routine Test Result ID cannot be changed..
        /// </summary>
        public static string DbEntityCommentValidator_RoutineTestResultIdCannotBeChanged_Exception {
            get {
                return ResourceManager.GetString("DbEntityCommentValidator_RoutineTestResultIdCannotBeChanged_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID cannot be changed..
        /// </summary>
        public static string DbEntityCommentValidator_UserIdCannotBeChanged_Exception {
            get {
                return ResourceManager.GetString("DbEntityCommentValidator_UserIdCannotBeChanged_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A tag itself cannot be used as a tag for another entity. Consider creating another tag to use as an object tag..
        /// </summary>
        public static string DbEntityTag_Exception_DbEntityRequired {
            get {
                return ResourceManager.GetString("DbEntityTag_Exception_DbEntityRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A tag object cannot be tagged with multiple objects, use multiple tag objects instead..
        /// </summary>
        public static string DbEntityTag_Exception_OnlyOneDbEntityAllowed {
            get {
                return ResourceManager.GetString("DbEntityTag_Exception_OnlyOneDbEntityAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content.
        /// </summary>
        public static string DbFileEntity_Content {
            get {
                return ResourceManager.GetString("DbFileEntity_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment is required..
        /// </summary>
        public static string DbFileEntity_Exception_ContentRequired {
            get {
                return ResourceManager.GetString("DbFileEntity_Exception_ContentRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name is required..
        /// </summary>
        public static string DbFileEntity_Exception_NameRequired {
            get {
                return ResourceManager.GetString("DbFileEntity_Exception_NameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size is required..
        /// </summary>
        public static string DbFileEntity_Exception_SizeRequired {
            get {
                return ResourceManager.GetString("DbFileEntity_Exception_SizeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string DbFileEntity_Name {
            get {
                return ResourceManager.GetString("DbFileEntity_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size.
        /// </summary>
        public static string DbFileEntity_Size {
            get {
                return ResourceManager.GetString("DbFileEntity_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The client lost connection to the host..
        /// </summary>
        public static string DbSyncClientSession_ConnectionClosed_ErrorMessage {
            get {
                return ResourceManager.GetString("DbSyncClientSession_ConnectionClosed_ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host was unable to complete the sync and was left in an unknown state..
        /// </summary>
        public static string DbSyncHostSession_ConnectionAborted_ErrorMessage {
            get {
                return ResourceManager.GetString("DbSyncHostSession_ConnectionAborted_ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alpha.
        /// </summary>
        public static string DecayEmissionType_Alpha {
            get {
                return ResourceManager.GetString("DecayEmissionType_Alpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beta.
        /// </summary>
        public static string DecayEmissionType_Beta {
            get {
                return ResourceManager.GetString("DecayEmissionType_Beta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gamma.
        /// </summary>
        public static string DecayEmissionType_Gamma {
            get {
                return ResourceManager.GetString("DecayEmissionType_Gamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Neutron.
        /// </summary>
        public static string DecayEmissionType_Neutron {
            get {
                return ResourceManager.GetString("DecayEmissionType_Neutron", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error has occured.
        /// </summary>
        public static string DefaultError {
            get {
                return ResourceManager.GetString("DefaultError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Department.
        /// </summary>
        public static string Department {
            get {
                return ResourceManager.GetString("Department", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code.
        /// </summary>
        public static string Department_Code {
            get {
                return ResourceManager.GetString("Department_Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Company.
        /// </summary>
        public static string Department_Company {
            get {
                return ResourceManager.GetString("Department_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name is required..
        /// </summary>
        public static string Department_Exception_NameRequired {
            get {
                return ResourceManager.GetString("Department_Exception_NameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Department_Name {
            get {
                return ResourceManager.GetString("Department_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Departments.
        /// </summary>
        public static string Department_Tags {
            get {
                return ResourceManager.GetString("Department_Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find a {0} with a Code of {1} and a Company with Code {2}..
        /// </summary>
        public static string DepartmentImporter_Exception_CouldNotFindDepartment {
            get {
                return ResourceManager.GetString("DepartmentImporter_Exception_CouldNotFindDepartment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We could not find the department-code, please review the data..
        /// </summary>
        public static string DepartmentImporter_Exception_MissingCode {
            get {
                return ResourceManager.GetString("DepartmentImporter_Exception_MissingCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple departments {0} with the Code {1}..
        /// </summary>
        public static string DepartmentImporter_Exception_MultipleDepartmentsWithSameValue {
            get {
                return ResourceManager.GetString("DepartmentImporter_Exception_MultipleDepartmentsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only include departments with the tag.
        /// </summary>
        public static string DepartmentIndexFilter_Tag {
            get {
                return ResourceManager.GetString("DepartmentIndexFilter_Tag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to departments.
        /// </summary>
        public static string Departments {
            get {
                return ResourceManager.GetString("Departments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Brightness Percent is out of range. Please update it to a value between 30% to 100%..
        /// </summary>
        public static string DisplaySettings_Exception_DisplayBrightnessPercentOutOfRange {
            get {
                return ResourceManager.GetString("DisplaySettings_Exception_DisplayBrightnessPercentOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Idle Brightness Percent is out of range. Please update it to a value between 10% to 100%..
        /// </summary>
        public static string DisplaySettings_Exception_DisplayIdleBrightnessPercentOutOfRange {
            get {
                return ResourceManager.GetString("DisplaySettings_Exception_DisplayIdleBrightnessPercentOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activity Code must be unique..
        /// </summary>
        public static string DisplaySettings_IsUniqueActivityCodeRequired {
            get {
                return ResourceManager.GetString("DisplaySettings_IsUniqueActivityCodeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Number must be unique..
        /// </summary>
        public static string DisplaySettings_IsUniqueUserNumberRequired {
            get {
                return ResourceManager.GetString("DisplaySettings_IsUniqueUserNumberRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dark.
        /// </summary>
        public static string DisplayTemplates_ViewSettingsTemplates_Map_DarkTheme {
            get {
                return ResourceManager.GetString("DisplayTemplates_ViewSettingsTemplates_Map_DarkTheme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OpenStreetMap.
        /// </summary>
        public static string DisplayTemplates_ViewSettingsTemplates_Map_OpenStreetMap {
            get {
                return ResourceManager.GetString("DisplayTemplates_ViewSettingsTemplates_Map_OpenStreetMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Satellite.
        /// </summary>
        public static string DisplayTemplates_ViewSettingsTemplates_Map_SatelliteMap {
            get {
                return ResourceManager.GetString("DisplayTemplates_ViewSettingsTemplates_Map_SatelliteMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Topological.
        /// </summary>
        public static string DisplayTemplates_ViewSettingsTemplates_Map_TopologicalMap {
            get {
                return ResourceManager.GetString("DisplayTemplates_ViewSettingsTemplates_Map_TopologicalMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string Domain_CertificateMode_Custom {
            get {
                return ResourceManager.GetString("Domain_CertificateMode_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Self Signed.
        /// </summary>
        public static string Domain_CertificateMode_SelfSigned {
            get {
                return ResourceManager.GetString("Domain_CertificateMode_SelfSigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate.
        /// </summary>
        public static string Domain_Edit_CertificateOption {
            get {
                return ResourceManager.GetString("Domain_Edit_CertificateOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Sync Status.
        /// </summary>
        public static string Domain_FullSyncQueueStatus {
            get {
                return ResourceManager.GetString("Domain_FullSyncQueueStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Connection.
        /// </summary>
        public static string Domain_HostConnectionDate {
            get {
                return ResourceManager.GetString("Domain_HostConnectionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Disconnection.
        /// </summary>
        public static string Domain_HostDisconnectionDate {
            get {
                return ResourceManager.GetString("Domain_HostDisconnectionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host Connection State.
        /// </summary>
        public static string Domain_SyncClientToHostConnectionState {
            get {
                return ResourceManager.GetString("Domain_SyncClientToHostConnectionState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host URL.
        /// </summary>
        public static string Domain_SyncHostUrl {
            get {
                return ResourceManager.GetString("Domain_SyncHostUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interval.
        /// </summary>
        public static string Domain_SyncInterval {
            get {
                return ResourceManager.GetString("Domain_SyncInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mode.
        /// </summary>
        public static string Domain_SyncMode {
            get {
                return ResourceManager.GetString("Domain_SyncMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A certificate subject name is required when using a custom certificate mode..
        /// </summary>
        public static string Domain_ValidationException_CertificateSubjectNameRequired {
            get {
                return ResourceManager.GetString("Domain_ValidationException_CertificateSubjectNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sync host URL and certificate subject name must use the same domain name to ensure that the host certificate is recognized..
        /// </summary>
        public static string Domain_ValidationException_InvalidCertificateSubjectName {
            get {
                return ResourceManager.GetString("Domain_ValidationException_InvalidCertificateSubjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only one sync mode (interval or host URL) can be defined at a time..
        /// </summary>
        public static string Domain_ValidationException_InvalidSyncConfiguration {
            get {
                return ResourceManager.GetString("Domain_ValidationException_InvalidSyncConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync host URLs must start with &apos;https://&apos; to enable encrypted communication..
        /// </summary>
        public static string Domain_ValidationException_InvalidSyncHostUrl {
            get {
                return ResourceManager.GetString("Domain_ValidationException_InvalidSyncHostUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A name is required..
        /// </summary>
        public static string Domain_ValidationException_NameRequired {
            get {
                return ResourceManager.GetString("Domain_ValidationException_NameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sync host URL is a required property when the sync interval is defined..
        /// </summary>
        public static string Domain_ValidationException_SyncHostUrlRequiredWhenSyncIntervalDefined {
            get {
                return ResourceManager.GetString("Domain_ValidationException_SyncHostUrlRequiredWhenSyncIntervalDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync Mode has changed to Periodic because a Sync Interval was set..
        /// </summary>
        public static string DomainDbContext_Exception_SyncModeChangedToPeriodic {
            get {
                return ResourceManager.GetString("DomainDbContext_Exception_SyncModeChangedToPeriodic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose Limit.
        /// </summary>
        public static string DoseLimit {
            get {
                return ResourceManager.GetString("DoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string DoseLimit_DoseLimitName {
            get {
                return ResourceManager.GetString("DoseLimit_DoseLimitName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose Limit Details.
        /// </summary>
        public static string DoseLimit_Edit_Title {
            get {
                return ResourceManager.GetString("DoseLimit_Edit_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Period Start Time is required when the period is set to daily..
        /// </summary>
        public static string DoseLimit_Exception_DailyPeriodRequiresStartTime {
            get {
                return ResourceManager.GetString("DoseLimit_Exception_DailyPeriodRequiresStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One of the dose limit values (hp10 or hp07) must be configured..
        /// </summary>
        public static string DoseLimit_Exception_Hp07orHp10Required {
            get {
                return ResourceManager.GetString("DoseLimit_Exception_Hp07orHp10Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only values grater than 0 are allowed..
        /// </summary>
        public static string DoseLimit_Exception_MustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("DoseLimit_Exception_MustBeGreaterThanZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name is required..
        /// </summary>
        public static string DoseLimit_Exception_NameRequired {
            get {
                return ResourceManager.GetString("DoseLimit_Exception_NameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only daily period dose limits can have a Period Start Time..
        /// </summary>
        public static string DoseLimit_Exception_NonDailyPeriodRequiresNullStartTime {
            get {
                return ResourceManager.GetString("DoseLimit_Exception_NonDailyPeriodRequiresNullStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hp07.
        /// </summary>
        public static string DoseLimit_Hp07DoseLimit {
            get {
                return ResourceManager.GetString("DoseLimit_Hp07DoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hp10.
        /// </summary>
        public static string DoseLimit_Hp10DoseLimit {
            get {
                return ResourceManager.GetString("DoseLimit_Hp10DoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classified.
        /// </summary>
        public static string DoseLimit_IsClassified {
            get {
                return ResourceManager.GetString("DoseLimit_IsClassified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string DoseLimit_IsDefault {
            get {
                return ResourceManager.GetString("DoseLimit_IsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User-Defined.
        /// </summary>
        public static string DoseLimit_IsDefault_False {
            get {
                return ResourceManager.GetString("DoseLimit_IsDefault_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Default.
        /// </summary>
        public static string DoseLimit_IsDefault_True {
            get {
                return ResourceManager.GetString("DoseLimit_IsDefault_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period.
        /// </summary>
        public static string DoseLimit_Period {
            get {
                return ResourceManager.GetString("DoseLimit_Period", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period Start Time.
        /// </summary>
        public static string DoseLimit_PeriodStartTime {
            get {
                return ResourceManager.GetString("DoseLimit_PeriodStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to name.
        /// </summary>
        public static string DoseLimitImporter_Exception_MissingName {
            get {
                return ResourceManager.GetString("DoseLimitImporter_Exception_MissingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple dose limits {0} with the Name {1}..
        /// </summary>
        public static string DoseLimitImporter_Exception_MultipleDoseLimitsWithSameValue {
            get {
                return ResourceManager.GetString("DoseLimitImporter_Exception_MultipleDoseLimitsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose Limits.
        /// </summary>
        public static string DoseLimits {
            get {
                return ResourceManager.GetString("DoseLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose Period Summaries.
        /// </summary>
        public static string DosePeriodSummaries {
            get {
                return ResourceManager.GetString("DosePeriodSummaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dose Period Summary.
        /// </summary>
        public static string DosePeriodSummary {
            get {
                return ResourceManager.GetString("DosePeriodSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period Start Date is a required property..
        /// </summary>
        public static string DosePeriodSummary_Exception_PeriodStartDate_Required {
            get {
                return ResourceManager.GetString("DosePeriodSummary_Exception_PeriodStartDate_Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period Type is a required property..
        /// </summary>
        public static string DosePeriodSummary_Exception_PeriodType_Required {
            get {
                return ResourceManager.GetString("DosePeriodSummary_Exception_PeriodType_Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID is a required property..
        /// </summary>
        public static string DosePeriodSummary_Exception_UserId_Required {
            get {
                return ResourceManager.GetString("DosePeriodSummary_Exception_UserId_Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period Start Date.
        /// </summary>
        public static string DosePeriodSummary_PeriodStartDate {
            get {
                return ResourceManager.GetString("DosePeriodSummary_PeriodStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Period Type.
        /// </summary>
        public static string DosePeriodSummary_PeriodType {
            get {
                return ResourceManager.GetString("DosePeriodSummary_PeriodType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string DosePeriodSummary_User {
            get {
                return ResourceManager.GetString("DosePeriodSummary_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily.
        /// </summary>
        public static string DosePeriodType_Daily {
            get {
                return ResourceManager.GetString("DosePeriodType_Daily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 5-Year.
        /// </summary>
        public static string DosePeriodType_FiveYear {
            get {
                return ResourceManager.GetString("DosePeriodType_FiveYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string DosePeriodType_Monthly {
            get {
                return ResourceManager.GetString("DosePeriodType_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string DosePeriodType_None {
            get {
                return ResourceManager.GetString("DosePeriodType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quarterly.
        /// </summary>
        public static string DosePeriodType_Quarterly {
            get {
                return ResourceManager.GetString("DosePeriodType_Quarterly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yearly.
        /// </summary>
        public static string DosePeriodType_Yearly {
            get {
                return ResourceManager.GetString("DosePeriodType_Yearly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values cannot be negative..
        /// </summary>
        public static string DoseSummary_Exception_NegativeDoses {
            get {
                return ResourceManager.GetString("DoseSummary_Exception_NegativeDoses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hp07 Dose.
        /// </summary>
        public static string DoseSummary_Hp07Dose {
            get {
                return ResourceManager.GetString("DoseSummary_Hp07Dose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hp10 Dose.
        /// </summary>
        public static string DoseSummary_Hp10Dose {
            get {
                return ResourceManager.GetString("DoseSummary_Hp10Dose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activity.
        /// </summary>
        public static string DosimetryEvent_Activity {
            get {
                return ResourceManager.GetString("DosimetryEvent_Activity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Issued.
        /// </summary>
        public static string DosimetryEvent_DateIssued {
            get {
                return ResourceManager.GetString("DosimetryEvent_DateIssued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Issue Result.
        /// </summary>
        public static string DosimetryEvent_IssueResult {
            get {
                return ResourceManager.GetString("DosimetryEvent_IssueResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Issue Returned Record.
        /// </summary>
        public static string DosimetryEvent_IssueReturnRecord {
            get {
                return ResourceManager.GetString("DosimetryEvent_IssueReturnRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return Result.
        /// </summary>
        public static string DosimetryEvent_ReturnResult {
            get {
                return ResourceManager.GetString("DosimetryEvent_ReturnResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string DosimetryEvent_Type {
            get {
                return ResourceManager.GetString("DosimetryEvent_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string DosimetryEvent_User {
            get {
                return ResourceManager.GetString("DosimetryEvent_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone.
        /// </summary>
        public static string DosimetryEvent_Zone {
            get {
                return ResourceManager.GetString("DosimetryEvent_Zone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email &apos;{0}&apos; is already taken..
        /// </summary>
        public static string DuplicateEmail {
            get {
                return ResourceManager.GetString("DuplicateEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role name &apos;{0}&apos; is already taken..
        /// </summary>
        public static string DuplicateRoleName {
            get {
                return ResourceManager.GetString("DuplicateRoleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username &apos;{0}&apos; is already taken..
        /// </summary>
        public static string DuplicateUserName {
            get {
                return ResourceManager.GetString("DuplicateUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AES CBC 256.
        /// </summary>
        public static string EncryptionType_AesCbc256 {
            get {
                return ResourceManager.GetString("EncryptionType_AesCbc256", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AES CFB 128.
        /// </summary>
        public static string EncryptionType_AesCfb128 {
            get {
                return ResourceManager.GetString("EncryptionType_AesCfb128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string EncryptionType_None {
            get {
                return ResourceManager.GetString("EncryptionType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed and Alarmed Queue Count.
        /// </summary>
        public static string Endpoint_AlarmedQueueCount {
            get {
                return ResourceManager.GetString("Endpoint_AlarmedQueueCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed Queue Count.
        /// </summary>
        public static string Endpoint_FailedQueueCount {
            get {
                return ResourceManager.GetString("Endpoint_FailedQueueCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Disabled.
        /// </summary>
        public static string Endpoint_IsDisabled {
            get {
                return ResourceManager.GetString("Endpoint_IsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Enabled.
        /// </summary>
        public static string Endpoint_IsEnabled {
            get {
                return ResourceManager.GetString("Endpoint_IsEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Logging Enabled.
        /// </summary>
        public static string Endpoint_IsLoggingEnabled {
            get {
                return ResourceManager.GetString("Endpoint_IsLoggingEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outbound Queue Count.
        /// </summary>
        public static string Endpoint_OutboundQueueCount {
            get {
                return ResourceManager.GetString("Endpoint_OutboundQueueCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Company with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindCompany {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Dose Limit with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindDoseLimit {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindDoseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Dose Rate Unit with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindDoseRateUnit {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindDoseRateUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Dose Unit with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindDoseUnit {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindDoseUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Qualification Type with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindQualificationType {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindQualificationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Role with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindRole {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Sensor with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindSensor {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Sensor Type with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindSensorType {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Task with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindTask {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find the Zone with external code {0}..
        /// </summary>
        public static string EntityImporter_Exception_CouldNotFindZone {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_CouldNotFindZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We could not find the dose-rate-unit, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MissingDoseRateUnit {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MissingDoseRateUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We could not find the dose-unit, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MissingDoseUnit {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MissingDoseUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We could not find the sensor-type-code, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MissingSensorType {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MissingSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple dose limits {0} with the external code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleDoseLimitsWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleDoseLimitsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple dose-rate-units {0} with the dose-rate-unit-code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleDoseRateUnitsWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleDoseRateUnitsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple dose-units {0} with the dose-unit-code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleDoseUnitsWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleDoseUnitsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple qualification types {0} with the qualification type code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleQualificationTypesWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleQualificationTypesWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple roles {0} with the role code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleRolesWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleRolesWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple sensors {0} with the sensor code {1}..
        /// </summary>
        public static string EntityImporter_Exception_MultipleSensorsWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleSensorsWithSameValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We found multiple sensor types {0} with the sensor type code {1}, please review the data..
        /// </summary>
        public static string EntityImporter_Exception_MultipleSensorTypesWithSameValue {
            get {
                return ResourceManager.GetString("EntityImporter_Exception_MultipleSensorTypesWithSameValue", resourceCulture);
            }
        }
    }
}
