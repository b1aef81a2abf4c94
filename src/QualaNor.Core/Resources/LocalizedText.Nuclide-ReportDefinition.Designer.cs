namespace QualaNor.Core.Resources;

public partial class LocalizedText {

    /// <summary>
    ///   Looks up a localized string similar to Half-Life is required..
    /// </summary>
    public static string Nuclide_Exception_HalfLifeRequired {
        get {
            // Every property in this class follows one pattern. It passes its literal key to
            // ResourceManager.GetString together with resourceCulture. GetString walks the culture
            // fallback chain down to the neutral resources and returns null when the key exists in
            // none of them. So the key string, not the property name, must match the resource
            // entry exactly. Renaming the property alone keeps working, but changing the literal
            // breaks the lookup and yields null.
            return ResourceManager.GetString("Nuclide_Exception_HalfLifeRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Name is required..
    /// </summary>
    public static string Nuclide_Exception_NameRequired {
        get {
            // Several exceptions share the wording "Name is required." under different keys, such
            // as Nuclide, QualificationType and ReferencePoint. Keeping them apart lets each
            // entity's message be translated or reworded on its own. Merging the keys would couple
            // them.
            return ResourceManager.GetString("Nuclide_Exception_NameRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Symbol is required..
    /// </summary>
    public static string Nuclide_Exception_SymbolRequired {
        get {
            return ResourceManager.GetString("Nuclide_Exception_SymbolRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Half-Life [d].
    /// </summary>
    public static string Nuclide_HalfLife {
        // The label fixes the unit as days. Half-life values displayed under it must be expressed
        // in days.
        get {
            return ResourceManager.GetString("Nuclide_HalfLife", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Name.
    /// </summary>
    public static string Nuclide_Name {
        get {
            return ResourceManager.GetString("Nuclide_Name", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Sources.
    /// </summary>
    public static string Nuclide_Sources {
        get {
            return ResourceManager.GetString("Nuclide_Sources", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Symbol.
    /// </summary>
    public static string Nuclide_Symbol {
        get {
            return ResourceManager.GetString("Nuclide_Symbol", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Nuclides.
    /// </summary>
    public static string Nuclides {
        get {
            return ResourceManager.GetString("Nuclides", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value is required..
    /// </summary>
    public static string NumericFieldValue_Exception_ValueRequired {
        // Same text as the option and routine-test "Value is required." entries, but a distinct
        // key. Editing one resource entry does not change the others.
        get {
            return ResourceManager.GetString("NumericFieldValue_Exception_ValueRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value.
    /// </summary>
    public static string NumericFieldValue_Value_Description {
        get {
            return ResourceManager.GetString("NumericFieldValue_Value_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Occupational Categories.
    /// </summary>
    public static string OccupationalCategories {
        get {
            return ResourceManager.GetString("OccupationalCategories", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Occupational Category.
    /// </summary>
    public static string OccupationalCategory {
        get {
            return ResourceManager.GetString("OccupationalCategory", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Code.
    /// </summary>
    public static string OccupationalCategory_Code {
        get {
            return ResourceManager.GetString("OccupationalCategory_Code", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Description.
    /// </summary>
    public static string OccupationalCategory_Description {
        get {
            return ResourceManager.GetString("OccupationalCategory_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Code must be a positive integer..
    /// </summary>
    public static string OccupationalCategory_Exception_CodeOutOfRange {
        // The message states the rule the category code must meet: greater than zero. Zero and
        // negative values are both rejected by the wording.
        get {
            return ResourceManager.GetString("OccupationalCategory_Exception_CodeOutOfRange", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Description is required..
    /// </summary>
    public static string OccupationalCategory_Exception_DescriptionRequired {
        get {
            return ResourceManager.GetString("OccupationalCategory_Exception_DescriptionRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Is Enabled.
    /// </summary>
    public static string OccupationalCategory_IsEnabled {
        get {
            return ResourceManager.GetString("OccupationalCategory_IsEnabled", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Failed to synchronize client = {ClientName}, session = {SessionName}, host file = {HostFile}, client file = {ClientFile}..
    /// </summary>
    public static string OneWaySyncProcessor_ProcessPair_ClientToHost_Exception {
        // This message uses named holes ({ClientName}, {SessionName}, {HostFile}, {ClientFile})
        // rather than numbered ones. string.Format throws FormatException on such holes, so it
        // must be filled by something that binds holes by name or position in order. The four
        // values must be supplied in the order they appear.
        get {
            return ResourceManager.GetString("OneWaySyncProcessor_ProcessPair_ClientToHost_Exception", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Failed to synchronize client = {ClientName}, session = {SessionName}, host file = {HostFile}, client file = {ClientFile}..
    /// </summary>
    public static string OneWaySyncProcessor_ProcessPair_HostToClient_Exception {
        // Same named holes and wording as the client-to-host message, but a separate key. Each
        // direction can be translated or changed without affecting the other. Callers must pick
        // the key that matches the sync direction.
        get {
            return ResourceManager.GetString("OneWaySyncProcessor_ProcessPair_HostToClient_Exception", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Option.
    /// </summary>
    public static string OptionFieldDefinition_Edit_Option {
        get {
            return ResourceManager.GetString("OptionFieldDefinition_Edit_Option", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Options are required/ Add at least one option..
    /// </summary>
    public static string OptionFieldDefinition_Exception_OptionsRequired {
        get {
            return ResourceManager.GetString("OptionFieldDefinition_Exception_OptionsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Option values are required..
    /// </summary>
    public static string OptionFieldDefinition_Exception_OptionValuesRequired {
        get {
            return ResourceManager.GetString("OptionFieldDefinition_Exception_OptionValuesRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Add Option.
    /// </summary>
    public static string OptionFieldDefinition_Prompt_Options_Add {
        get {
            return ResourceManager.GetString("OptionFieldDefinition_Prompt_Options_Add", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Selected option is invalid..
    /// </summary>
    public static string OptionFieldValue_Exception_InvalidSelectedOption {
        get {
            return ResourceManager.GetString("OptionFieldValue_Exception_InvalidSelectedOption", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value is required..
    /// </summary>
    public static string OptionFieldValue_Exception_ValueRequired {
        get {
            return ResourceManager.GetString("OptionFieldValue_Exception_ValueRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value.
    /// </summary>
    public static string OptionFieldValue_SelectedOption_Description {
        get {
            return ResourceManager.GetString("OptionFieldValue_SelectedOption_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value is required..
    /// </summary>
    public static string OptionRoutineTestFieldValue_Exception_ValueRequired {
        get {
            return ResourceManager.GetString("OptionRoutineTestFieldValue_Exception_ValueRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Value.
    /// </summary>
    public static string OptionRoutineTestFieldValue_Value_Description {
        get {
            return ResourceManager.GetString("OptionRoutineTestFieldValue_Value_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passbook Record.
    /// </summary>
    public static string PassbookRecord {
        get {
            return ResourceManager.GetString("PassbookRecord", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Book No.
    /// </summary>
    public static string PassbookRecord_BookNo {
        get {
            return ResourceManager.GetString("PassbookRecord_BookNo", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Maximum Dose In [mSv].
    /// </summary>
    public static string PassbookRecord_Hp10DoseIn {
        // The label fixes the unit as millisieverts. Values shown under it must already be in mSv,
        // because no conversion takes place here.
        get {
            return ResourceManager.GetString("PassbookRecord_Hp10DoseIn", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Maximum Dose Out [mSv].
    /// </summary>
    public static string PassbookRecord_Hp10DoseOut {
        get {
            return ResourceManager.GetString("PassbookRecord_Hp10DoseOut", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Received By.
    /// </summary>
    public static string PassbookRecord_ReceivedBy {
        get {
            return ResourceManager.GetString("PassbookRecord_ReceivedBy", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Received Time.
    /// </summary>
    public static string PassbookRecord_ReceivedTime {
        get {
            return ResourceManager.GetString("PassbookRecord_ReceivedTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Sent Out By.
    /// </summary>
    public static string PassbookRecord_SentOutBy {
        get {
            return ResourceManager.GetString("PassbookRecord_SentOutBy", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Sent Out Time.
    /// </summary>
    public static string PassbookRecord_SentOutTime {
        get {
            return ResourceManager.GetString("PassbookRecord_SentOutTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Type.
    /// </summary>
    public static string PassbookRecord_Type {
        get {
            return ResourceManager.GetString("PassbookRecord_Type", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to User.
    /// </summary>
    public static string PassbookRecord_User {
        get {
            return ResourceManager.GetString("PassbookRecord_User", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passbook Records.
    /// </summary>
    public static string PassbookRecords {
        get {
            return ResourceManager.GetString("PassbookRecords", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Form.
    /// </summary>
    public static string PassbookRecordType_Form {
        get {
            return ResourceManager.GetString("PassbookRecordType_Form", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Letter.
    /// </summary>
    public static string PassbookRecordType_Letter {
        get {
            return ResourceManager.GetString("PassbookRecordType_Letter", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Other.
    /// </summary>
    public static string PassbookRecordType_Other {
        get {
            return ResourceManager.GetString("PassbookRecordType_Other", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passbook.
    /// </summary>
    public static string PassbookRecordType_Passbook {
        get {
            return ResourceManager.GetString("PassbookRecordType_Passbook", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passive Dosimetry Record.
    /// </summary>
    public static string PassiveDosimetryRecord {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Date Issued.
    /// </summary>
    public static string PassiveDosimetryRecord_DateIssued {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_DateIssued", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Date Returned.
    /// </summary>
    public static string PassiveDosimetryRecord_DateReturned {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_DateReturned", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to TLD Asset IDs must be unique except where Asset ID equals 'No TLD'..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_AssetIdsMustBeUnique {
        // The wording carries a rule. Asset IDs across the TLD assignments of one record must be
        // distinct, except that the literal 'No TLD' may repeat. The quoted marker is part of the
        // translatable text, so translations should keep it recognisable.
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_AssetIdsMustBeUnique", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to TLD Assignment Doses must be positive..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_AssignmentDoseMustBePositive {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_AssignmentDoseMustBePositive", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to TLD Assignment Asset ID must be specified when Dose is provied..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_AssignmentDoseRequiresAssetId {
        // The message pairs two fields: a dose value is only acceptable when the same assignment
        // also names an asset ID.
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_AssignmentDoseRequiresAssetId", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Date Issued is required..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_DateIssuedIsRequired {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_DateIssuedIsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Date Returned must be greater than, or equal to, Date Issued..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_DateReturnedCannotBeBeforeDateIssued {
        // The rule allows equal dates. A dosimeter returned on the day it was issued is valid;
        // only a return strictly before issue is rejected.
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_DateReturnedCannotBeBeforeDateIssued", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Number is required, and cannot be zero or negative..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_IssueNumberMustBePositive {
        // The message covers both a missing value and values of zero or below, so one key serves
        // both checks.
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_IssueNumberMustBePositive", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Issue Period is required..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_IssuePeriodIsRequired {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_IssuePeriodIsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to User is required..
    /// </summary>
    public static string PassiveDosimetryRecord_Exception_UserIsRequired {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_Exception_UserIsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Head TLD.
    /// </summary>
    public static string PassiveDosimetryRecord_HeadTldAssignment {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_HeadTldAssignment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Investigation.
    /// </summary>
    public static string PassiveDosimetryRecord_IrrInvestigation {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_IrrInvestigation", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Is Legal.
    /// </summary>
    public static string PassiveDosimetryRecord_IsLegal {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_IsLegal", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Issue Number.
    /// </summary>
    public static string PassiveDosimetryRecord_IssueNumber {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_IssueNumber", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Issue Period.
    /// </summary>
    public static string PassiveDosimetryRecord_IssuePeriod {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_IssuePeriod", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Left  Arm Radiation Sensor.
    /// </summary>
    public static string PassiveDosimetryRecord_LeftArmTldAssignment {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_LeftArmTldAssignment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Left Leg Radiation Sensor.
    /// </summary>
    public static string PassiveDosimetryRecord_LeftLegTldAssignment {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_LeftLegTldAssignment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Right  Arm Radiation Sensor.
    /// </summary>
    public static string PassiveDosimetryRecord_RightArmTldAssignment {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_RightArmTldAssignment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Right Leg Radiation Sensor.
    /// </summary>
    public static string PassiveDosimetryRecord_RightLegTldAssignment {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_RightLegTldAssignment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to TLD Assignments.
    /// </summary>
    public static string PassiveDosimetryRecord_TldAssignments {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_TldAssignments", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to User.
    /// </summary>
    public static string PassiveDosimetryRecord_User {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecord_User", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passive Dosimetry Records.
    /// </summary>
    public static string PassiveDosimetryRecords {
        get {
            return ResourceManager.GetString("PassiveDosimetryRecords", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Passwords do not match..
    /// </summary>
    public static string PasswordMismatch {
        get {
            return ResourceManager.GetString("PasswordMismatch", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least one digit ('0'-'9')..
    /// </summary>
    public static string PasswordRequiresDigit {
        get {
            return ResourceManager.GetString("PasswordRequiresDigit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least one lowercase character ('a'-'z')..
    /// </summary>
    public static string PasswordRequiresLower {
        get {
            return ResourceManager.GetString("PasswordRequiresLower", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least one character that is not a letter or a digit..
    /// </summary>
    public static string PasswordRequiresNonAlphanumeric {
        get {
            return ResourceManager.GetString("PasswordRequiresNonAlphanumeric", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least {0} unique characters..
    /// </summary>
    public static string PasswordRequiresUniqueChars {
        // The text holds a composite-format hole {0}, so callers must pass it through
        // string.Format with the required count of unique characters. Passing the raw text shows
        // the braces to the user.
        get {
            return ResourceManager.GetString("PasswordRequiresUniqueChars", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least one uppercase character ('A'-'Z')..
    /// </summary>
    public static string PasswordRequiresUpper {
        get {
            return ResourceManager.GetString("PasswordRequiresUpper", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to The password must contain at least {0} characters..
    /// </summary>
    public static string PasswordTooShort {
        // The text holds a composite-format hole {0} for the minimum password length. It must be
        // filled with string.Format before display, like the unique-characters message.
        get {
            return ResourceManager.GetString("PasswordTooShort", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Page Missing.
    /// </summary>
    public static string PathStatus_Missing {
        get {
            return ResourceManager.GetString("PathStatus_Missing", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to No Source.
    /// </summary>
    public static string PathStatus_NoSource {
        get {
            return ResourceManager.GetString("PathStatus_NoSource", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to No Tracks.
    /// </summary>
    public static string PathStatus_NoTracks {
        get {
            return ResourceManager.GetString("PathStatus_NoTracks", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Not Ready.
    /// </summary>
    public static string PathStatus_NotReady {
        get {
            return ResourceManager.GetString("PathStatus_NotReady", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to OK.
    /// </summary>
    public static string PathStatus_OK {
        get {
            return ResourceManager.GetString("PathStatus_OK", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Packet Loss.
    /// </summary>
    public static string PathStatus_PacketLoss {
        get {
            return ResourceManager.GetString("PathStatus_PacketLoss", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Peer Connection Failure.
    /// </summary>
    public static string PathStatus_PeerConnectionFailure {
        get {
            return ResourceManager.GetString("PathStatus_PeerConnectionFailure", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Server Offline.
    /// </summary>
    public static string PathStatus_ServerOffline {
        get {
            return ResourceManager.GetString("PathStatus_ServerOffline", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Unknown.
    /// </summary>
    public static string PathStatus_Unknown {
        get {
            return ResourceManager.GetString("PathStatus_Unknown", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to None.
    /// </summary>
    public static string PtzProtocol_None {
        get {
            return ResourceManager.GetString("PtzProtocol_None", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to ONVIF.
    /// </summary>
    public static string PtzProtocol_ONVIF {
        get {
            return ResourceManager.GetString("PtzProtocol_ONVIF", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Authentication Failure.
    /// </summary>
    public static string PtzStatus_AuthenticationFailure {
        get {
            return ResourceManager.GetString("PtzStatus_AuthenticationFailure", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Connection Failure.
    /// </summary>
    public static string PtzStatus_ConnectionFailure {
        get {
            return ResourceManager.GetString("PtzStatus_ConnectionFailure", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Not Supported.
    /// </summary>
    public static string PtzStatus_NotSupported {
        get {
            return ResourceManager.GetString("PtzStatus_NotSupported", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to OK.
    /// </summary>
    public static string PtzStatus_OK {
        get {
            return ResourceManager.GetString("PtzStatus_OK", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Unknown.
    /// </summary>
    public static string PtzStatus_Unknown {
        get {
            return ResourceManager.GetString("PtzStatus_Unknown", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Automatic.
    /// </summary>
    public static string QualificationPeriodType_Automatic {
        get {
            return ResourceManager.GetString("QualificationPeriodType_Automatic", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Manual.
    /// </summary>
    public static string QualificationPeriodType_Manual {
        get {
            return ResourceManager.GetString("QualificationPeriodType_Manual", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Qualification Type.
    /// </summary>
    public static string QualificationType {
        get {
            return ResourceManager.GetString("QualificationType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Activities.
    /// </summary>
    public static string QualificationType_Activities {
        get {
            return ResourceManager.GetString("QualificationType_Activities", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Asset Type Categories Based On.
    /// </summary>
    public static string QualificationType_AssetTypeCategories {
        get {
            return ResourceManager.GetString("QualificationType_AssetTypeCategories", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Code.
    /// </summary>
    public static string QualificationType_Code {
        get {
            return ResourceManager.GetString("QualificationType_Code", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Code is required..
    /// </summary>
    public static string QualificationType_Exception_CodeRequired {
        get {
            return ResourceManager.GetString("QualificationType_Exception_CodeRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Expiration period must be either a positive integer or null..
    /// </summary>
    public static string QualificationType_Exception_ExpirationPeriodOutOfRange {
        // The message allows null as well as positive integers. Null means no expiration period;
        // zero and negatives are rejected.
        get {
            return ResourceManager.GetString("QualificationType_Exception_ExpirationPeriodOutOfRange", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Name is required..
    /// </summary>
    public static string QualificationType_Exception_NameRequired {
        get {
            return ResourceManager.GetString("QualificationType_Exception_NameRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Expiration Period [days].
    /// </summary>
    public static string QualificationType_ExpirationPeriod {
        // The label fixes the unit as days for the expiration period.
        get {
            return ResourceManager.GetString("QualificationType_ExpirationPeriod", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Requires Destruction.
    /// </summary>
    public static string QualificationType_IsClassified {
        // The key name and the displayed label differ in meaning. The label shown for this
        // property is "Requires Destruction", not a classification flag. Lookups go by key, so the
        // key cannot change without changing the resource entry too.
        get {
            return ResourceManager.GetString("QualificationType_IsClassified", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Qualification Requirement.
    /// </summary>
    public static string QualificationType_IsRequiredForAllIssue {
        // The displayed label reads "Qualification Requirement". The two values of this flag are
        // labelled by the separate _True_ and _False_ description keys that follow.
        get {
            return ResourceManager.GetString("QualificationType_IsRequiredForAllIssue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Optional.
    /// </summary>
    public static string QualificationType_IsRequiredForAllIssue_False_Description {
        get {
            return ResourceManager.GetString("QualificationType_IsRequiredForAllIssue_False_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Mandatory for All Issue.
    /// </summary>
    public static string QualificationType_IsRequiredForAllIssue_True_DcsCompatibility_Description {
        // An alternative label for the true state of the all-issue flag. It sits under its own
        // key, so the usual true label stays unchanged when this one is used.
        get {
            return ResourceManager.GetString("QualificationType_IsRequiredForAllIssue_True_DcsCompatibility_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Required for All Issue.
    /// </summary>
    public static string QualificationType_IsRequiredForAllIssue_True_Description {
        get {
            return ResourceManager.GetString("QualificationType_IsRequiredForAllIssue_True_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Name.
    /// </summary>
    public static string QualificationType_Name {
        get {
            return ResourceManager.GetString("QualificationType_Name", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Automatic Qualification Period.
    /// </summary>
    public static string QualificationType_PeriodType {
        // The label reads "Automatic Qualification Period" while the key refers to the period
        // type. The Automatic and Manual description keys below give the text for each value.
        get {
            return ResourceManager.GetString("QualificationType_PeriodType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Period Automatically Extended.
    /// </summary>
    public static string QualificationType_PeriodType_Automatic_Description {
        get {
            return ResourceManager.GetString("QualificationType_PeriodType_Automatic_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Period Manually Extended.
    /// </summary>
    public static string QualificationType_PeriodType_Manual_Description {
        get {
            return ResourceManager.GetString("QualificationType_PeriodType_Manual_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Roles.
    /// </summary>
    public static string QualificationType_WorkerType {
        get {
            return ResourceManager.GetString("QualificationType_WorkerType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Qualification Type is missing required Code = {Code}, event = {Event}..
    /// </summary>
    public static string QualificationTypeImporter_Exception_MissingCode {
        // Named holes {Code} and {Event} are not composite-format indices. string.Format would
        // throw FormatException here, so arguments must be bound by name or in order of
        // appearance.
        get {
            return ResourceManager.GetString("QualificationTypeImporter_Exception_MissingCode", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Multiple Qualification Types with same Value = {Value} ({QualificationTypes}).
    /// </summary>
    public static string QualificationTypeImporter_Exception_MultipleQualificationTypesWithSameValue {
        // Named holes {Value} and {QualificationTypes}. The second is meant to receive the list of
        // clashing types as one value. string.Format cannot fill these holes and would throw
        // FormatException.
        get {
            return ResourceManager.GetString("QualificationTypeImporter_Exception_MultipleQualificationTypesWithSameValue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Qualification Types.
    /// </summary>
    public static string QualificationTypes {
        get {
            return ResourceManager.GetString("QualificationTypes", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Radioactive Source.
    /// </summary>
    public static string RadioactiveSource {
        get {
            return ResourceManager.GetString("RadioactiveSource", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Expiry Date.
    /// </summary>
    public static string RadioactiveSource_BaseExpiryDate {
        get {
            return ResourceManager.GetString("RadioactiveSource_BaseExpiryDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Children.
    /// </summary>
    public static string RadioactiveSource_Children {
        get {
            return ResourceManager.GetString("RadioactiveSource_Children", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Current Activity.
    /// </summary>
    public static string RadioactiveSource_CurrentActivity {
        get {
            return ResourceManager.GetString("RadioactiveSource_CurrentActivity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Effective Expiry Date.
    /// </summary>
    public static string RadioactiveSource_EffectiveExpiryDate {
        get {
            return ResourceManager.GetString("RadioactiveSource_EffectiveExpiryDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Working Life End Date.
    /// </summary>
    public static string RadioactiveSource_EffectiveExpriyDate {
        // A different key from the Effective Expiry Date entry above, with different text
        // ("Working Life End Date"). Both keys must exist in the resources because each is looked
        // up on its own.
        get {
            return ResourceManager.GetString("RadioactiveSource_EffectiveExpriyDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Initial activity date must be on or after the manufacture date..
    /// </summary>
    public static string RadioactiveSource_Exception_InitialActivityDateAfterManufactureDate {
        // The rule allows the same day: the initial activity date may equal the manufacture date
        // but not fall before it.
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_InitialActivityDateAfterManufactureDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Initial Activity Start Date is required..
    /// </summary>
    public static string RadioactiveSource_Exception_InitialActivityDateRequired {
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_InitialActivityDateRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Initial Activity is required, and must be positive..
    /// </summary>
    public static string RadioactiveSource_Exception_InitialActivityRequired {
        // Covers both absence and non-positive values, so zero activity is rejected with this one
        // message.
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_InitialActivityRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Is HASS is requied..
    /// </summary>
    public static string RadioactiveSource_Exception_IsHighActivitySealedSourceRequired {
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_IsHighActivitySealedSourceRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Manufacture Date is required..
    /// </summary>
    public static string RadioactiveSource_Exception_ManufactureDateRequired {
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_ManufactureDateRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Nuclides is required..
    /// </summary>
    public static string RadioactiveSource_Exception_NuclideRequired {
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_NuclideRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Details are required for jurisdictions requiring radioactive source registration, but Is Registration Required is false..
    /// </summary>
    public static string RadioactiveSource_Exception_RegistrationDetailsRequired {
        // The message describes the case that triggers it: the jurisdiction requires registration
        // while the Is Registration Required flag is false.
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_RegistrationDetailsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Years is required, and cannot be less than one..
    /// </summary>
    public static string RadioactiveSource_Exception_WorkingLifeYearsRequired {
        // One year is the smallest accepted working life; zero, negatives and a missing value all
        // produce this message.
        get {
            return ResourceManager.GetString("RadioactiveSource_Exception_WorkingLifeYearsRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Form.
    /// </summary>
    public static string RadioactiveSource_Form {
        get {
            return ResourceManager.GetString("RadioactiveSource_Form", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to HASS.
    /// </summary>
    public static string RadioactiveSource_HASS {
        get {
            return ResourceManager.GetString("RadioactiveSource_HASS", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Initial Activity.
    /// </summary>
    public static string RadioactiveSource_InitialActivity {
        get {
            return ResourceManager.GetString("RadioactiveSource_InitialActivity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Initial Activity Start Date.
    /// </summary>
    public static string RadioactiveSource_InitialActivityDate {
        get {
            return ResourceManager.GetString("RadioactiveSource_InitialActivityDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to HASS.
    /// </summary>
    public static string RadioactiveSource_IsHighActivitySealedSource {
        get {
            // Same displayed text as the HASS key above, under a separate key. Each can be
            // reworded independently.
            return ResourceManager.GetString("RadioactiveSource_IsHighActivitySealedSource", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Is Registration Required.
    /// </summary>
    public static string RadioactiveSource_IsRegistrationRequired {
        get {
            return ResourceManager.GetString("RadioactiveSource_IsRegistrationRequired", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Manufacture Date.
    /// </summary>
    public static string RadioactiveSource_ManufactureDate {
        get {
            return ResourceManager.GetString("RadioactiveSource_ManufactureDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Nuclides.
    /// </summary>
    public static string RadioactiveSource_Nuclides {
        get {
            return ResourceManager.GetString("RadioactiveSource_Nuclides", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to NuMAS Reference.
    /// </summary>
    public static string RadioactiveSource_NuMAS {
        get {
            return ResourceManager.GetString("RadioactiveSource_NuMAS", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Owner.
    /// </summary>
    public static string RadioactiveSource_Owner {
        get {
            return ResourceManager.GetString("RadioactiveSource_Owner", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Parent.
    /// </summary>
    public static string RadioactiveSource_Parent {
        get {
            return ResourceManager.GetString("RadioactiveSource_Parent", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Radioactive Source Type.
    /// </summary>
    public static string RadioactiveSource_RadioactiveSourceType {
        get {
            return ResourceManager.GetString("RadioactiveSource_RadioactiveSourceType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Details.
    /// </summary>
    public static string RadioactiveSource_RegistrationDetails {
        get {
            return ResourceManager.GetString("RadioactiveSource_RegistrationDetails", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Working Life End Date Override.
    /// </summary>
    public static string RadioactiveSource_WorkingLifeEndDateOverride {
        get {
            return ResourceManager.GetString("RadioactiveSource_WorkingLifeEndDateOverride", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Working Life Extensions.
    /// </summary>
    public static string RadioactiveSource_WorkingLifeExtensions {
        get {
            return ResourceManager.GetString("RadioactiveSource_WorkingLifeExtensions", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Working Life Years.
    /// </summary>
    public static string RadioactiveSource_WorkingLifeYears {
        get {
            return ResourceManager.GetString("RadioactiveSource_WorkingLifeYears", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Gas.
    /// </summary>
    public static string RadioactiveSourceForm_Gas {
        get {
            return ResourceManager.GetString("RadioactiveSourceForm_Gas", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Liquid.
    /// </summary>
    public static string RadioactiveSourceForm_Liquid {
        get {
            return ResourceManager.GetString("RadioactiveSourceForm_Liquid", resourceCulture);
        }
    }
    
    /// <summary>
    ///   Looks up a localized string similar to Solid.
    /// </summary>
    public static string RadioactiveSourceForm_Solid {
        get {
            return ResourceManager.GetString("RadioactiveSourceForm_Solid", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Radioactive Sources.
    /// </summary>
    public static string RadioactiveSources {
        get {
            return ResourceManager.GetString("RadioactiveSources", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Working Life Extension.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Duration.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Duration {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Duration", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to End Date.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_EndDate {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_EndDate", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Duration is required, and cannot be zero or negative..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Exception_DurationRequired {
        // Duration must be present and above zero; zero is rejected along with negatives.
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Exception_DurationRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Interval must be less than duration..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Exception_IntervalGreaterThanDuration {
        // The text requires the interval to be strictly less than the duration, so an interval
        // equal to the duration is rejected too.
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Exception_IntervalGreaterThanDuration", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Interval is required, and cannot be zero or negative..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Exception_IntervalRequired {
        // Interval must be present and above zero, mirroring the duration rule.
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Exception_IntervalRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Radioactive source ID is required..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Exception_RadioactiveSourceIdRequired {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Exception_RadioactiveSourceIdRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Routine test definition ID is required..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Exception_RoutineTestDefinitionIdRequired {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Exception_RoutineTestDefinitionIdRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Interval.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_Interval {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_Interval", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Radioactive Source.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_RadioactiveSource {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_RadioactiveSource", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Risk Assessment.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_RiskAssessment {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_RiskAssessment", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Routine Test.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_RoutineTestDefinition {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_RoutineTestDefinition", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Start Date.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_StartDate {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_StartDate", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to If not provided the working life end date will remain unchanged when this extension is retired..
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtension_WorkingLifeEndDateOverride_HelpText {
        // Help text describing the empty case: with no override, retiring the extension leaves the
        // working life end date as it was.
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtension_WorkingLifeEndDateOverride_HelpText", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Working Life Extensions.
    /// </summary>
    public static string RadioactiveSourceWorkingLifeExtensions {
        get {
            return ResourceManager.GetString("RadioactiveSourceWorkingLifeExtensions", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to RadResponder Notification.
    /// </summary>
    public static string RadResponderNotification {
        get {
            return ResourceManager.GetString("RadResponderNotification", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Request JSON.
    /// </summary>
    public static string RadResponderNotification_RequestJson {
        get {
            return ResourceManager.GetString("RadResponderNotification_RequestJson", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Response.
    /// </summary>
    public static string RadResponderNotification_Response {
        get {
            return ResourceManager.GetString("RadResponderNotification_Response", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Results JSON.
    /// </summary>
    public static string RadResponderNotification_ResponseJson {
        get {
            return ResourceManager.GetString("RadResponderNotification_ResponseJson", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Sample Point.
    /// </summary>
    public static string RadResponderNotification_SamplePoint {
        get {
            return ResourceManager.GetString("RadResponderNotification_SamplePoint", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Redemption of recovery code was not successful. Please try again. If this issue persists, contact your administrator..
    /// </summary>
    public static string RecoveryCodeRedemptionFailed {
        // A user-facing message for a failed recovery code redemption. It tells the user to retry
        // and then contact an administrator, without giving a reason for the failure.
        get {
            return ResourceManager.GetString("RecoveryCodeRedemptionFailed", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Name is required..
    /// </summary>
    public static string ReferencePoint_Exception_NameRequired {
        get {
            return ResourceManager.GetString("ReferencePoint_Exception_NameRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Name.
    /// </summary>
    public static string ReferencePoint_Name {
        get {
            return ResourceManager.GetString("ReferencePoint_Name", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Reference Sample Point Request.
    /// </summary>
    public static string ReferenceSamplePointRequest {
        get {
            return ResourceManager.GetString("ReferenceSamplePointRequest", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Reference Point is required..
    /// </summary>
    public static string ReferenceSamplePointRequest_Exception_ReferencePointRequired {
        get {
            return ResourceManager.GetString("ReferenceSamplePointRequest_Exception_ReferencePointRequired", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Reference Point.
    /// </summary>
    public static string ReferenceSamplePointRequest_ReferencePoint {
        get {
            return ResourceManager.GetString("ReferenceSamplePointRequest_ReferencePoint", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Reference Sample Point Requests.
    /// </summary>
    public static string ReferenceSamplePointRequests {
        get {
            return ResourceManager.GetString("ReferenceSamplePointRequests", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Comparison.
    /// </summary>
    public static string RelativeDateTimeAssetMoveCriterion_ComparisonType {
        get {
            return ResourceManager.GetString("RelativeDateTimeAssetMoveCriterion_ComparisonType", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Offset.
    /// </summary>
    public static string RelativeDateTimeAssetMoveCriterion_Offset {
        get {
            return ResourceManager.GetString("RelativeDateTimeAssetMoveCriterion_Offset", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Document #.
    /// </summary>
    public static string ReportDefinition_DocumentNumber {
        get {
            return ResourceManager.GetString("ReportDefinition_DocumentNumber", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Asset Type field is empty but Service Definition Id is not..
    /// </summary>
    public static string ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingAssetTypes {
        // The message states a consistency rule between two fields: a service definition id is not
        // accepted while the asset type field is empty.
        get {
            return ResourceManager.GetString("ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingAssetTypes", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Failure State field is not empty but Service Definition Id is..
    /// </summary>
    public static string ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingFailureState {
        // The reverse pairing of the message above: a failure state is not accepted while the
        // service definition id is empty.
        get {
            return ResourceManager.GetString("ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingFailureState", resourceCulture);
        }
    }
}
