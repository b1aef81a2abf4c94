/*
 * Tracks a single air sample run for polling. OnStarted sets IsRunning and starts the stopwatch.
 * One of the ending methods then records how the run ended, and each of them goes through
 * OnCompleted, which sets IsCompleted, clears IsRunning and stops the stopwatch. The instance owns
 * a cancellation source: Cancel signals its token to the work being timed, and Dispose releases
 * it. Because of JsonIgnore, the stopwatch, token and Elapsed are left out of the serialized view,
 * which keeps the flags, IP, TimeRemaining and measurements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Modules.Survey.VehicleDashboard.AirSampling;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [JSViewModel]
    public class AirSampleStatus : IDisposable
    {
        private readonly AirSampleRequest request;
        /// <summary>
        /// The token from this source is exposed through CancellationToken, and only Cancel signals
        /// it.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        [JsonIgnore] public Stopwatch SampleStopwatch { get; } = new Stopwatch();
        public ICollection<AirSampleResult> AirSampleMeasurements { get; set; } = new List<AirSampleResult>();

        public AirSampleStatus(AirSampleRequest request)
        {
            this.request = request;
            // The IP is copied to a public property because the request is held in a private
            // field, which the serializer does not output.
            this.IpAddress = request.IpAddress;
        }

        public void Dispose()
        {
            this.cancellationTokenSource.Dispose();
        }

        public string IpAddress { get; set; }

        [JsonIgnore] public CancellationToken CancellationToken => this.cancellationTokenSource.Token;

        /// <summary>
        /// TimeRemaining is null before OnStarted and again after any ending method, because both
        /// leave the stopwatch stopped. Example: with a 10 minute duration and 4 minutes elapsed,
        /// it returns 6 minutes. If the run goes past its duration, the value turns negative.
        /// </summary>
        public TimeSpan? TimeRemaining
        {
            get
            {
                if (!this.SampleStopwatch.IsRunning)
                {
                    return null;
                }

                return this.request.Duration - this.SampleStopwatch.Elapsed;
            }
        }

        public bool IsRunning { get; private set; }
        public bool IsCompletedSuccessfully { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool IsFaulted { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// How long the sample has been running.
        /// </summary>
        [JsonIgnore] public TimeSpan Elapsed => this.SampleStopwatch.Elapsed;

        public void OnStarted()
        {
            this.IsRunning = true;
            this.SampleStopwatch.Start();
        }

        /// <summary>
        /// Ends the run when its time is up, as a success or as a fault.
        /// </summary>
        public void OnComplete(bool success)
        {
            if (success)
            {
                this.OnCompletedSuccessfully();
                return;
            }

            // This fault path leaves ErrorMessage null; only OnFaulted records a message.
            this.IsFaulted = true;
            this.OnCompleted();
        }

        /// <summary>
        /// Ends a run that was stopped or failed before its time was up; it counts as faulted.
        /// </summary>
        public void OnTimeout()
        {
            this.IsFaulted = true;
            this.OnCompleted();
        }

        public void OnCompletedSuccessfully()
        {
            this.IsCompletedSuccessfully = true;
            this.OnCompleted();
        }

        public void OnFaulted(Exception exception)
        {
            this.IsFaulted = true;
            this.ErrorMessage = exception.Message;
            this.OnCompleted();
        }

        public void Cancel()
        {
            // The token is signalled before the flags change, so work watching the token is told
            // to stop as the status is marked cancelled.
            this.cancellationTokenSource.Cancel();
            this.IsCancelled = true;
            this.OnCompleted();
        }

        private void OnCompleted()
        {
            this.IsCompleted = true;
            this.IsRunning = false;
            this.SampleStopwatch.Stop();
        }
    }
}
