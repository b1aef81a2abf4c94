/*
 * Translates Mk2 device error codes into DosemeterExceptionMessage values, several codes sharing
 * one message.
 */
using Sylenix.ElectronicDosemeter;

namespace Sylenix.EpdReader.SessionLayer
{
    public static class Mk2EpdErrorCodeExtensions
    {
        public static DosemeterExceptionMessage AsDosemeterExceptionMessage(this Mk2EpdErrorCode errorCode)
        {
            switch (errorCode)
            {
                case Mk2EpdErrorCode.InvalidCommandId:
                    return DosemeterExceptionMessage.InvalidCommand;
                case Mk2EpdErrorCode.AccessDenied:
                    // Access denied is reported as the alarm message.
                    return DosemeterExceptionMessage.EpdInAlarm;
                case Mk2EpdErrorCode.IncorrectDataLength:
                    return DosemeterExceptionMessage.IncorrectDataLength;
                case Mk2EpdErrorCode.FunctionFailedToComplete:
                    return DosemeterExceptionMessage.FunctionFailedToComplete;
                // Internal errors share the not-allowed message with ActionNotAllowed.
                case Mk2EpdErrorCode.InternalError:
                case Mk2EpdErrorCode.ActionNotAllowed:
                    return DosemeterExceptionMessage.FunctionNotAllowed;
                case Mk2EpdErrorCode.DataTooLongForBuffer:
                    return DosemeterExceptionMessage.DataTooLongForBuffer;
                case Mk2EpdErrorCode.ParameterValuesIncompatible:
                // A wearer name mismatch is reported as incompatible parameter values.
                case Mk2EpdErrorCode.WearerNameMissmatch:
                    return DosemeterExceptionMessage.ParameterValuesIncompatible;
                case Mk2EpdErrorCode.EepromWriteFailure:
                // Both EEPROM read and write failures give the same message.
                case Mk2EpdErrorCode.EepromReadFailure:
                    return DosemeterExceptionMessage.EepromFailure;
                default:
                    // Any other code, including a numeric value with no named member, becomes
                    // MalformedResponse.
                    return DosemeterExceptionMessage.MalformedResponse;
            }
        }
    }
}
