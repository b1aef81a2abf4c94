using Sylenix.ElectronicDosemeter;

namespace BraviTra.Core.Classes
{
    /// <summary>
    /// The dosemeter error codes that an issue/return session reads a special meaning into.
    /// </summary>
    internal static class DosemeterErrorCode
    {
        public const DosemeterExceptionMessage DeviceNotSupported = DosemeterExceptionMessage.DeviceNotSupported;

        /// <summary>
        /// The readers have no code of their own for a sensor taken out while it is read: the EPD
        /// stops answering, which they report as a transmit timeout.
        /// </summary>
        public const DosemeterExceptionMessage KeyAuthenticationFailedOnceRemovedSensor = DosemeterExceptionMessage.EpdTxTimeout;
    }
}
