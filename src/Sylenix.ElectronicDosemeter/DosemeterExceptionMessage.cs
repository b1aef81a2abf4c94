using System;
using Sylenix.CS.Attributes;
using Sylenix.ElectronicDosemeter.Resources;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Device error codes; 0x1 to 0xd are protocol errors and 0x100 upward are device state or
    /// support errors.
    /// </summary>
    public enum DosemeterExceptionMessage : UInt32
    {
        /// <summary>
        /// Command not supported.
        /// </summary>        
        [Display("UnknownCommand", typeof(ErrorMessages))]
        [Description("The EPD did not recognise this command type")]
        UnknownCmd = 0x1,

        /// <summary>
        /// Parameter(s) out of valid range.
        /// </summary>        
        [Display("ParamOutOfRange", typeof(ErrorMessages))]
        [Description("A parameter was out of range")]
        ParamOutOfRange = 0x2,

        /// <summary>
        /// Command required elevation of privilege.
        /// </summary>        
        [Display("InsufficientPriv", typeof(ErrorMessages))]
        [Description("Command requires elevation of EPD privilege")]
        InsufficientPriv = 0x3,

        /// <summary>
        /// Unable to successfully process command.
        /// </summary>        
        [Display("FunctionFailed", typeof(ErrorMessages))]
        [Description("EPD failed to process the command")]
        FunctionFail = 0x4,

        /// <summary>
        /// The operation was invalid at this time.
        /// </summary> 
        [Display("InvalidOp", typeof(ErrorMessages))]
        [Description("EPD could not perform operation at this time")]
        InvalidOp = 0x5,

        /// <summary>
        /// An incomplete command was received.
        /// </summary>        
        [Display("ParseError", typeof(ErrorMessages))]
        [Description("Command or response had incorrect format")]
        ParseError = 0x6,
              
        /// <summary>
        /// Raised when a command arrives with too little data to be carried out.
        /// </summary>
        [Display("IncompleteCommand", typeof(ErrorMessages))]
        [Description("Command has insufficient data to be performed")]
        IncompleteCommand = 0x7,

        /// <summary>
        /// Unexpected error occurred.
        /// </summary>        
        [Display("UnknownError", typeof(ErrorMessages))]
        [Description("An unexpected error occurred")]
        UnknownError = 0x8,

        /// <summary>
        /// Redirect failure from Configure().
        /// </summary>        
        [Display("CommitError", typeof(ErrorMessages))]
        [Description("Failed to process commands during commit")]
        CommitError = 0x9,

        /// <summary>
        /// No more transmit buffer space to send the command.
        /// </summary>        
        [Display("InsufficientTxBuffer", typeof(ErrorMessages))]
        [Description("No more Tx buffer space to send this command")]
        InsuffientTxBuffer = 0xa,

        /// <summary>
        /// The data stored on the EPD is corrupted.
        /// </summary>        
        [Display("BadStoredData", typeof(ErrorMessages))]
        [Description("EPD stored data corrupted")]
        BadStoreData = 0xb,

        /// <summary>
        /// Busy serving another reader.
        /// </summary>        
        [Display("EpdBusy", typeof(ErrorMessages))]
        [Description("EPD busy processing commands on another channel")]
        Busy = 0xc,

        /// <summary>
        /// The response is too large, requires an increase on the reader device.
        /// </summary>        
        [Display("ResponseTooBig", typeof(ErrorMessages))]
        [Description("EPD had insufficient space for response data")]
        InsufficientRxBuffer = 0xd,

        /// <summary>
        /// The EPD did not respond to the command.
        /// </summary>        
        [Display("ResponseTimeout", typeof(ErrorMessages))]
        [Description("No response from EPD, EPD may have been removed")]
        EpdTxTimeout = 0x100,

        /// <summary>
        /// The EPD has a low battery.
        /// </summary>        
        [Display("LowBattery", typeof(ErrorMessages))]
        [Description("EPD has a low battery")]
        EpdLowBattery = 0x101,

        /// <summary>
        /// The EPD has faults that are preventing operation.
        /// </summary>        
        [Display("EpdFaulty", typeof(ErrorMessages))]
        [Description("EPD has a fault flag set in the status")]
        EpdFaulty = 0x102,

        /// <summary>
        /// The EPD has a detector fault.
        /// </summary>        
        [Display("EpdDetectorTestFail", typeof(ErrorMessages))]
        [Description("EPD has detector test fail flag set in the status")]
        EpdTestFail = 0x103,

        /// <summary>
        /// The EPD is not calibrated or calibration check is overdue.
        /// </summary>        
        [Display("EpdOutOfCal", typeof(ErrorMessages))]
        [Description("EPD is not calibrated or calibration check is overdue")]
        EpdOutOfCal = 0x104,

        /// <summary>
        /// The device, or protocol is not supported.
        /// </summary>        
        [Display("DeviceNotSupported", typeof(ErrorMessages))]
        [Description("The device, or protocol is not supported")]
        DeviceNotSupported = 0x110,

        /// <summary>
        /// No error; the value an exception built without a code keeps.
        /// </summary>
        [Description("No error")]
        None = 0x0,

        [Display("InvalidSerialNumber", typeof(ErrorMessages))]
        [Description("The serial number is not valid for this device")]
        InvalidSerialNumber = 0x200,

        [Display("PassphraseError", typeof(ErrorMessages))]
        [Description("A passphrase is required to gain access to the device")]
        PassphraseError = 0x201,

        [Display("MemoryLost", typeof(ErrorMessages))]
        [Description("The device has lost its stored data")]
        MemoryLost = 0x202,

        [Display("EpdInAlarm", typeof(ErrorMessages))]
        [Description("The device denied access because it is in alarm")]
        EpdInAlarm = 0x203,

        [Display("EpdProtocolModeMismatch", typeof(ErrorMessages))]
        [Description("The device model or protocol mode is not supported")]
        EpdProtocolModeMismatch = 0x204,

        [Display("ReadScreenTimeoutExpired", typeof(ErrorMessages))]
        [Description("The device did not finish reading the screen in time")]
        ReadScreenTimeoutExpired = 0x205,

        [Display("TestMeasurementsLoadFailed", typeof(ErrorMessages))]
        [Description("The test measurements could not be loaded from the device")]
        TestMeasurementsLoadFailed = 0x206,

        [Display("InternalProcessingError", typeof(ErrorMessages))]
        [Description("The device has an internal processing or memory error")]
        Dmc2000InternalProcessingOrMemoryError = 0x207,

        [Display("HardwareIssue", typeof(ErrorMessages))]
        [Description("The device reported a hardware problem")]
        Hardware_Issue = 0x208,

        // Other names the device libraries use for the codes above.
        InvalidCommand = UnknownCmd,
        ParameterValuesIncompatible = ParamOutOfRange,
        FunctionNotAllowed = InvalidOp,
        FunctionFailedToComplete = FunctionFail,
        OPERATION_FAILED = FunctionFail,
        IncorrectDataLength = IncompleteCommand,
        MalformedResponse = ParseError,
        InvalidResponse = ParseError,
        UnexpectedError = UnknownError,
        GenericError = UnknownError,
        EepromFailure = BadStoreData,
        DataTooLongForBuffer = InsufficientRxBuffer,
        LowBattery = EpdLowBattery,
        Dmc2000LowBattery = EpdLowBattery,
        Fault = EpdFaulty,
        ElectronicDosimeterFault = EpdFaulty,
        DetectorFault = EpdTestFail,
        Dmc2000DetectorError = EpdTestFail,
        ElectronicDosimeterOutOfCalibration = EpdOutOfCal,
        UnsupportedDevice = DeviceNotSupported,
        EpdNotSupported = DeviceNotSupported
    }    
}
