/*
 * Mk2 error code bytes from 0 to 0xC. 0x7 has no name, and 0 is UnknownError, which is also the
 * default value of an unset field.
 */
namespace Sylenix.EpdReader.SessionLayer
{
    public enum Mk2EpdErrorCode : byte
    {
        UnknownError = 0x0,
        InvalidCommandId = 0x1,
        AccessDenied = 0x2,
        IncorrectDataLength = 0x3,
        FunctionFailedToComplete = 0x4,
        InternalError = 0x5,
        DataTooLongForBuffer = 0x6,
        ParameterValuesIncompatible = 0x8,
        EepromWriteFailure = 0x9,
        EepromReadFailure = 0xA,
        WearerNameMissmatch = 0xB,
        ActionNotAllowed = 0xC
    }
}
