using BraviTra.Core.Json.Attributes;
using System;

namespace BraviTra.Core.Net;

/// <summary>
/// Used onboard from getting Sim card credentials stateless
/// </summary>
public class OfflineSyncSetupViewModel : LoginViewModel
{
    /// <summary>
    /// The client credentials carry SensitiveData, the same as the inherited login fields.
    /// </summary>
    [SensitiveData]
    public string ClientUsername { get; set; }
    [SensitiveData]
    public string ClientPassword { get; set; }
    /// <summary>
    /// A null SyncInterval leaves the interval unset.
    /// </summary>
    public TimeSpan? SyncInterval { get; set; }
}
