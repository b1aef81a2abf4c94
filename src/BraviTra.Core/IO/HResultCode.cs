/*
 * Error codes in HRESULT form, each with a LocalizedText display resource. Because the underlying
 * type is int, an exception's int HResult can be cast to this enum or compared with its members to
 * pick a localized message. Casting an int that is not listed here gives an unnamed value that has
 * no Display attribute.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;

// ReSharper disable InconsistentNaming

namespace BraviTra.Core.IO
{
    public enum HResultCode
    {
        /// <summary>
        /// These hex literals are larger than int.MaxValue, so they would not compile as int
        /// constants without a cast. The unchecked cast keeps their bit pattern and turns them into
        /// negative ints. Each member therefore equals the signed HResult value exactly, not the
        /// positive number the literal shows.
        /// </summary>
        [Display(nameof(LocalizedText.HResultCode_DiskFull), typeof(LocalizedText))]
        DiskFull = unchecked((int)0x80070070),

        [Display(nameof(LocalizedText.HResultCode_SharingViolation), typeof(LocalizedText))]
        SharingViolation = unchecked((int)0x80070020),

        [Display(nameof(LocalizedText.HResultCode_FileNotFound), typeof(LocalizedText))]
        FileNotFound = unchecked((int)0x80070002),

        [Display(nameof(LocalizedText.HResultCode_PathNotFound), typeof(LocalizedText))]
        PathNotFound = unchecked((int)0x80070003),

        [Display(nameof(LocalizedText.HResultCode_HandleEOF), typeof(LocalizedText))]
        HandleEOF = unchecked((int)0x80070026),

        [Display(nameof(LocalizedText.HResultCode_AccessDenied), typeof(LocalizedText))]
        AccessDenied = unchecked((int)0x80070005),

        [Display(nameof(LocalizedText.HResultCode_InvalidHandle), typeof(LocalizedText))]
        InvalidHandle = unchecked((int)0x80070006),

        [Display(nameof(LocalizedText.HResultCode_InvalidDrive), typeof(LocalizedText))]
        InvalidDrive = unchecked((int)0x8007000F),

        [Display(nameof(LocalizedText.HResultCode_GeneralFailure), typeof(LocalizedText))]
        GeneralFailure = unchecked((int)0x8007001F),

        [Display(nameof(LocalizedText.HResultCode_WriteProtect), typeof(LocalizedText))]
        WriteProtect = unchecked((int)0x80070013),

        [Display(nameof(LocalizedText.HResultCode_DataErrorCRC), typeof(LocalizedText))]
        DataErrorCRC = unchecked((int)0x80070017),

        [Display(nameof(LocalizedText.HResultCode_InvalidFunction), typeof(LocalizedText))]
        InvalidFunction = unchecked((int)0x80070001),

        [Display(nameof(LocalizedText.HResultCode_ServerUnavailable), typeof(LocalizedText))]
        ServerUnavailable = unchecked((int)0x800706BA),

        [Display(nameof(LocalizedText.HResultCode_DeviceNotConnected), typeof(LocalizedText))]
        DeviceNotConnected = unchecked((int)0x8007048F),

        [Display(nameof(LocalizedText.HResultCode_NullPointer), typeof(LocalizedText))]
        NullPointer = unchecked((int)0x80004003),

        [Display(nameof(LocalizedText.HResultCode_Fail), typeof(LocalizedText))]
        Fail = unchecked((int)0x80004005),

        [Display(nameof(LocalizedText.HResultCode_NoAccess), typeof(LocalizedText))]
        NoAccess = unchecked((int)0x800703E6),
    }
}
