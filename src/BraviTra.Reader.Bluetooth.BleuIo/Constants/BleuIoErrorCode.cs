/*
 * Lists the numeric error codes with explicit values from 0 for success up to 18, so a numeric
 * code can be cast straight to a named member.
 */
namespace BraviTra.Reader.Bluetooth.BleuIo.Constants
{
    internal enum BleuIoErrorCode
    {
        Success = 0,
        GenericFailure = 1,
        AlreadyDone = 2,
        OperationAlreadyInProgress = 3,
        InvalidParameter = 4,
        NotAllowed = 5,
        NotConnected = 6,
        NotSupported = 7,
        NotAccepted = 8,
        Busy = 9,
        RequestTimedOut = 10,
        NotSupportedByPeer = 11,
        CanceledByUser = 12,
        EncryptionKeyMissing = 13,
        InsufficientResources = 14,
        NotFound = 15,
        NoCreditsAvailableOnL2CAPCoC = 16,
        MTUExceededOnL2CAPCoC = 17,
        InsufficientBandwidth = 18
    }
}
