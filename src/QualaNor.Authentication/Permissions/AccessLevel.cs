/*
 * Holds bit-flag permission levels in a single byte.
 */
using System;

namespace QualaNor.Authentication.Permissions {
    [Flags]
    public enum AccessLevel : byte {
        NoAccess = 0x00,
        /// <summary>
        /// Each level is a separate bit, so ReadWriteDelete (0x04) lacks Read's bit (0x01).
        /// </summary>
        Read = 0x01,
        ReadWrite = 0x02,
        ReadWriteDelete = 0x04,
        Special = 0x08
    }
}
