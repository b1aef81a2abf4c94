using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Sylenix.CS.Universal.Extensions;
using Sylenix.IO.Ports.ComPort;
using Plugin.BluetoothLE;

namespace BraviTra.ComPort.Bluetooth;

/// <summary>
/// Provides extension methods for <see cref="BluetoothPort"/>.
/// </summary>
public static class BluetoothPortExtensions
{
    /// <summary>
    /// Attempts to find a BLE device with the specified name.
    /// </summary>
    /// <param name="adapter">The Bluetooth port to scan on.</param>
    /// <param name="name">The name.</param>
    /// <param name="token">The token.</param>
    /// <returns>
    /// A task that represents the asynchronous operation. The task result contains the first discovered scan result, or null if a timeout occurred.
    /// </returns>
    public static async Task<IScanResult?> WaitForFirstOrDefault(this BluetoothPort adapter,
        string name, CancellationToken token)
    {
        // The advertised local name has its whitespace trimmed and is compared ignoring case; a
        // device with no advertised local name never matches.
        var scanResult = await WaitForFirstOrDefault(adapter, scanResult => string.Equals(scanResult.AdvertisementData.LocalName?.Trim(), name, StringComparison.CurrentCultureIgnoreCase),
            token);
        return scanResult;
    }

    /// <summary>
    /// Attempts to find a BLE device matching the specified condition.
    /// </summary>
    /// <param name="adapter">The Bluetooth port to scan on.</param>
    /// <param name="condition">The condition.</param>
    /// <param name="token">The token.</param>
    /// <returns>
    /// A task that represents the asynchronous operation. The task result contains the first scan result matching the condition, or null if the scan completed or was cancelled first.
    /// </returns>
    public static async Task<IScanResult?> WaitForFirstOrDefault(this BluetoothPort adapter,
        Func<IScanResult, bool> condition,
        CancellationToken token)
    {
        var tcs = new TaskCompletionSource<IScanResult?>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Results that fail the condition are skipped, so the wait continues until one matches,
        // the scan ends or the token is cancelled. An exception thrown by the condition fails the
        // wait.
        Action<IScanResult> onNext = scanResult =>
        {
            try
            {
                if (condition(scanResult))
                {
                    tcs.TrySetResult(scanResult);
                }
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }
        };

        void OnError(Exception e) => tcs.TrySetException(e);
        void OnCompleted()
        {
            try
            {
                tcs.TrySetResult(null);
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }
        }

        // Cancelling returns null instead of throwing, the same as a scan that completes with no
        // match.
        using (token.Register(TryCancel))
        using (adapter.Scan(onNext, OnError, OnCompleted))
        {
            var device = await tcs.Task;
            return device;
        }

        void TryCancel() => tcs.TrySetResult(null);
    }
}
