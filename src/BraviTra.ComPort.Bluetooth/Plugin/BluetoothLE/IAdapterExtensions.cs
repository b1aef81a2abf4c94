using System.Reactive.Linq;

namespace Plugin.BluetoothLE;

/// <summary>
/// Provides extension methods for <see cref="IAdapter"/>.
/// </summary>
public static class IAdapterExtensions
{
    /// <summary>
    /// Any status other than Unsupported counts as supported, including powered off.
    /// </summary>
    public static bool IsAdapterStatusSupported(this IAdapter adapter) => adapter.Status is not AdapterStatus.Unsupported;
}
