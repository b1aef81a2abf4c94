/*
 * Fakes a battery. A background loop started by the constructor repeatedly drains ChargeLevel from
 * 1.0 to 0.0, pauses, charges it back to 1.0 and pauses again, raising StatusChanged after every
 * change. Dispose cancels the shared token, which ends the loop. The loop runs on the thread pool,
 * so StatusChanged handlers are not called on the UI thread.
 */
using Sylenix.CS.Universal.Concurrency;
using BraviTra.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Wpf.Services
{
    public class SimulatedPowerStatusService : IPowerStatusService, IDisposable
    {
        /// <summary>
        /// With a 50 ms tick and 10 s phases, each phase has 200 steps, so the level moves by 0.005
        /// per step.
        /// </summary>
        private static readonly TimeSpan Tick = TimeSpan.FromMilliseconds(50);
        private static readonly TimeSpan DischargeDuration = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan ChargeDuration = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan PauseDuration = TimeSpan.FromSeconds(1);

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly ActionMutex disposeMutex = new ActionMutex();

        public SimulatedPowerStatusService()
        {
            IsAvailable = true;
            ChargeLevel = 1.0;
            IsCharging = false;

            // The loop is not awaited. Once the token is cancelled, the awaited Task.Delay throws
            // and the returned task ends cancelled.
            Task.Run(() => RunLoop(_cts.Token));
        }

        public void Dispose() => this.disposeMutex.InvokeOnce(() =>
        {
            _cts.Cancel();
            _cts.Dispose();
        });

        public bool IsAvailable { get; private set; }

        public double ChargeLevel { get; private set; }

        public bool IsCharging { get; private set; }

        public event EventHandler StatusChanged;

        private async Task RunLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // Discharge phase: ~100% → ~0%
                SetState(1.0, false);
                int dischargeSteps = (int)(DischargeDuration / Tick);
                for (int i = 0; i < dischargeSteps && !cancellationToken.IsCancellationRequested; i++)
                {
                    await Task.Delay(Tick, cancellationToken).ConfigureAwait(false);
                    // For i = 0 the level is 1 - 1/200 = 0.995, and for the last step, i = 199, it
                    // reaches exactly 0.0.
                    SetState(1.0 - (i + 1.0) / dischargeSteps, false);
                }

                await Task.Delay(PauseDuration, cancellationToken).ConfigureAwait(false);

                // Charge phase: 0% → 100%
                SetState(0.0, true);
                int chargeSteps = (int)(ChargeDuration / Tick);
                for (int i = 0; i < chargeSteps && !cancellationToken.IsCancellationRequested; i++)
                {
                    await Task.Delay(Tick, cancellationToken).ConfigureAwait(false);
                    SetState((i + 1.0) / chargeSteps, true);
                }

                await Task.Delay(PauseDuration, cancellationToken).ConfigureAwait(false);
            }
        }

        private void SetState(double chargeLevel, bool isCharging)
        {
            ChargeLevel = Math.Clamp(chargeLevel, 0.0, 1.0);
            IsCharging = isCharging;
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
