/*
 * Server connection states, each with a label drawn from LocalizedText. NotConnected is 0, so it
 * is the value of any fresh or default field. Connecting and Connected follow it. The later
 * members cover not found, unknown error, unauthorized, update required, maximum concurrency,
 * licence, admin account, faulted service and local server conflict cases.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;

namespace BraviTra.Core.Net;

public enum ServerStatus
{
    [Display(nameof(LocalizedText.ServerStatus_NotConnected), typeof(LocalizedText))]
    NotConnected,

    [Display(nameof(LocalizedText.ServerStatus_Connecting), typeof(LocalizedText))]
    Connecting,

    [Display(nameof(LocalizedText.ServerStatus_Connected), typeof(LocalizedText))]
    Connected,

    [Display(nameof(LocalizedText.ServerStatus_NotFound), typeof(LocalizedText))]
    NotFound,

    [Display(nameof(LocalizedText.ServerStatus_UnknownError), typeof(LocalizedText))]
    UnknownError,

    [Display(nameof(LocalizedText.ServerStatus_Unauthorized), typeof(LocalizedText))]
    Unauthorized,

    [Display(nameof(LocalizedText.ServerStatus_UpdateRequired), typeof(LocalizedText))]
    UpdateRequired,

    [Display(nameof(LocalizedText.ServerStatus_MaximumConcurrency), typeof(LocalizedText))]
    MaximumConcurrency,

    [Display(nameof(LocalizedText.ServerStatus_InvalidLicense), typeof(LocalizedText))]
    InvalidLicense,

    [Display(nameof(LocalizedText.ServerStatus_NoAdminAccount), typeof(LocalizedText))]
    NoAdminAccount,

    [Display(nameof(LocalizedText.ServerStatus_RemoveDnaServiceFaulted), typeof(LocalizedText))]
    RemoveDnaServiceFaulted,

    [Display(nameof(LocalizedText.ServerStatus_LocalServerConflict), typeof(LocalizedText))]
    LocalServerConflict,
}
