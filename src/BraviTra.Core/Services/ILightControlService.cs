/*
 * Disposable light control that asynchronously reports whether it is supported and sets an alarm
 * state under a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BraviTra.Core.ViewModels.Abstractions;

namespace BraviTra.Core.Services;

public interface ILightControlService : IDisposable
{
    Task<bool> GetIsSupported();

    Task SetAlarmState(AlarmState newValue, CancellationToken cancellationToken);
}
