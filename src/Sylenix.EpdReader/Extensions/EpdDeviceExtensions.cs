/*
 * Provides typed wrappers over the device's untyped results. One wrapper casts a sensor reading to
 * the caller's type. The others send a command batch in one call, then pass each response, cast to
 * its expected type, to its own callback in order.
 */
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.CommandLayer;
using QualaNor.SensorTypes;

namespace Sylenix.EpdReader.Extensions;

public static class EpdDeviceExtensions
{
  /// <summary>
  /// If TSensorResult does not match the reading's actual type, the cast throws
  /// InvalidCastException.
  /// </summary>
  public static async Task<TSensorResult> Read<TSensorResult>(this IElectronicDosemeter device, CancellationToken token) where TSensorResult : SensorResult
  {
    return (TSensorResult) await device.Read(token).ConfigureAwait(false);
  }

  /// <summary>
  /// Result i goes to callback i+1. The callbacks run only after the whole batch returns, so a
  /// failing cast or callback stops the callbacks after it.
  /// </summary>
  internal static async Task SendCommands<T1, T2>(this EpdDevice device, Command[] commands, CancellationToken token, Action<T1> onResult, Action<T2> onResult2) where T1 : CommandData where T2 : CommandData
  {
    CommandData[] commandDataArray = await device.SendCommands(commands, token).ConfigureAwait(false);
    onResult((T1) commandDataArray[0]);
    onResult2((T2) commandDataArray[1]);
  }

  /// <summary>
  /// Results past the third are ignored, and fewer than three throw IndexOutOfRangeException.
  /// </summary>
  internal static async Task SendCommands<T1, T2, T3>(this EpdDevice device, Command[] commands, CancellationToken token, Action<T1> onResult, Action<T2> onResult2, Action<T3> onResult3) where T1 : CommandData where T2 : CommandData where T3 : CommandData
  {
    CommandData[] commandDataArray = await device.SendCommands(commands, token).ConfigureAwait(false);
    onResult((T1) commandDataArray[0]);
    onResult2((T2) commandDataArray[1]);
    onResult3((T3) commandDataArray[2]);
  }

  /// <summary>
  /// Results past the fourth are ignored, and fewer than four throw IndexOutOfRangeException.
  /// </summary>
  internal static async Task SendCommands<T1, T2, T3, T4>(this EpdDevice device, Command[] commands, CancellationToken token, Action<T1> onResult, Action<T2> onResult2, Action<T3> onResult3, Action<T4> onResult4) where T1 : CommandData where T2 : CommandData where T3 : CommandData where T4 : CommandData
  {
    CommandData[] commandDataArray = await device.SendCommands(commands, token).ConfigureAwait(false);
    onResult((T1) commandDataArray[0]);
    onResult2((T2) commandDataArray[1]);
    onResult3((T3) commandDataArray[2]);
    onResult4((T4) commandDataArray[3]);
  }
}
