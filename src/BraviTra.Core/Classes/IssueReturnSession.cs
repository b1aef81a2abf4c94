/*
 * Drives one dosemeter through a reader. StartSession asks the reader to open a session for the
 * discovered connection info, hooks the device's Removed event, then reads the device and
 * publishes the outcome as EpdReadResult. Read wraps the raw read from ReadEpd in a result object,
 * so a failed or empty read becomes a ReadNotCompleted result rather than an exception. The
 * cancellation source of an in-progress start is kept in a field so RemoveEpd and Dispose can
 * cancel it. Removal, whether requested or raised by the device, unhooks and disposes the device
 * and then raises EpdRemoved.
 */
using Sylenix;
using Sylenix.CS.Models;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.EpdReader.Serial;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Reader;
using BraviTra.Reader.Resources;
using QualaNor.SensorTypes;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Core.Classes
{
    /// <summary>
    /// Represents an active issue and return session.
    /// </summary>
    public class IssueReturnSession : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Computed on every access, so each log line is prefixed with the current discovery and
        /// reader text; the doubled braces leave a literal {0} in the format string for the message
        /// itself.
        /// </summary>
        private ILogger log => LogHelper.GetLogger<IssueReturnSession>().WithFormat($"{DiscoveredEpd} | {Reader} | {{0}}");
        private IElectronicDosemeter epd;
        private EpdReadResult epdReadResult;
        /// <summary>
        /// Set only while StartSession is running and cleared in its finally block, so RemoveEpd
        /// and Dispose can cancel only a start that is still in progress.
        /// </summary>
        private CancellationTokenSource startSessionCts;

        /// <summary>
        /// Create a <see cref="IssueReturnSession"/>.
        /// </summary>
        /// <param name="reader">The reader being used in the session.</param>
        /// <param name="dosemeterDiscoveredEventArgs">The dosemeter discovery.</param>
        public IssueReturnSession(IElectronicDosemeterReader reader, DosemeterDiscoveredEventArgs dosemeterDiscoveredEventArgs)
        {
            Reader = reader ?? throw new ArgumentNullException(nameof(reader));
            DiscoveredEpd = dosemeterDiscoveredEventArgs ?? throw new ArgumentNullException(nameof(dosemeterDiscoveredEventArgs));
        }

        /// <summary>
        /// Raised by RemoveEpd after the device has been unhooked and disposed, and also when no
        /// device was obtained.
        /// </summary>
        public event EventHandler EpdRemoved;

        /// <inheritdoc/>
        public void Dispose()
        {
            // Cancelling first signals a start that is still waiting on the reader or the read
            // before the device is disposed.
            startSessionCts?.Cancel();
            Epd?.Dispose();
        }

        /// <summary>
        /// Gets the reader being used in the session.
        /// </summary>
        public IElectronicDosemeterReader Reader { get; }
        
        /// <summary>
        /// Gets the dosemeter discovery that started the session.
        /// </summary>
        public DosemeterDiscoveredEventArgs DiscoveredEpd { get; }
        
        /// <summary>
        /// Gets the <see cref="IElectronicDosemeter"/> once it has been retrieved from the Discovery.
        /// </summary>
        public IElectronicDosemeter Epd
        { 
            get { return this.epd; }
            private set { this.SetProperty(ref this.epd, value); }
        }
        
        /// <summary>
        /// Gets the EPD reading result after reading data from the connected EPD.
        /// </summary>
        public EpdReadResult EpdReadResult
        {
            get { return this.epdReadResult; }
            private set { this.SetProperty(ref this.epdReadResult, value); }
        }

        /// <summary>
        /// Asynchronously start a session through the reader and dosemeter discovery.
        /// </summary>
        public async Task StartSession()
        {
            using (var cts = new CancellationTokenSource())
            {
                try
                {
                    // Stored before the first await so that a removal during the reader call or
                    // the read can cancel this token.
                    startSessionCts = cts;

                    log.Info(m => m("Starting session..."));
                    Epd = await Reader.StartSession(DiscoveredEpd.ConnectionInfo, cts.Token).ConfigureAwait(continueOnCapturedContext: false);
                    if (Epd != null)
                    {
                        // Hooked only after a device is returned, so a removal during the read
                        // cancels the token and disposes the device.
                        this.Epd.Removed += Epd_Removed;
                        EpdReadResult = await this.Read(Epd, cts.Token).ConfigureAwait(continueOnCapturedContext: false);
                        log.Info(m => m("Started session."));
                    }
                    else
                    {
                        log.Warn(m => m("Failed to start session."));
                    }
                }
                finally
                {
                    // Cleared before the using block disposes the source, so later calls to
                    // RemoveEpd or Dispose find no start to cancel.
                    startSessionCts = null;
                }
            }
        }

        /// <summary>
        /// Never throws for a failed read: a null result becomes a timeout result and any exception
        /// becomes an error result, both with state ReadNotCompleted.
        /// </summary>
        private async Task<EpdReadResult> Read(IElectronicDosemeter epd, CancellationToken cancellationToken)
        {
            if (epd == null)
            {
                throw new ArgumentNullException(nameof(epd));
            }

            try
            {
                var readTask = ReadEpd(epd, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                var epdResult = await readTask;
                // A null result covers every failure that ReadEpd swallowed, including a device
                // removed mid-read, so it is reported as a timeout.
                if(epdResult != null)
                {
                    return new EpdReadResult
                    {
                        Success = true,
                        Result = epdResult,
                        State = epdResult.IsIssued ? EpdState.Issued : EpdState.NotIssued,
                    };
                }
                else
                {
                    var message = string.Format(LocalizedText.EpdReader_ReadTimeoutError_MessageFormat, epd.DisplayName);
                    var timeoutResult = new EpdReadResult
                    {
                        Success = false,
                        Error = new Exception(message),
                        State = EpdState.ReadNotCompleted,
                    };
                    log.Warn(m => m("Unable to read EPD. {0} was slow to respond or has been removed.", epd.DisplayName));
                    return timeoutResult;
                }
            }
            catch(Exception error)
            {
                // Reached when ReadEpd rethrows, which here is the DeviceNotSupported case; the
                // original message is appended after a line break and the exception is kept as the
                // inner exception.
                var m = string.Format(LocalizedText.EpdReader_ReadError_MessageFormat, epd.DisplayName);
                var readErrorResult = new EpdReadResult
                {
                    Success = false,
                    Error = new Exception(m + "\r\n" + error.Message, error),
                    State = EpdState.ReadNotCompleted,
                };
                log.Error(m, error);
                return readErrorResult;
            }
        }

        /// <summary>
        /// Request the session to remove and dispose the Epd
        /// </summary>
        public void RemoveEpd()
        {
            // Passes the current device, which may be null; logging, cancelling and raising
            // EpdRemoved still happen in that case.
            RemoveEpd(this.Epd);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Reader} - {DiscoveredEpd}";
        }

        private void Epd_Removed(object sender, System.EventArgs e)
        {
            // Uses the event sender rather than the Epd property, so the device that raised
            // Removed is the one that gets unhooked.
            RemoveEpd((IElectronicDosemeter)sender);
        }

        private void RemoveEpd(IElectronicDosemeter epd)
        {
            log.Info(m => m("{0} has been removed.", epd));
            startSessionCts?.Cancel();
            if (epd != null)
            {
                // Unhooking before disposing stops a later Removed from the same device from
                // running this method again.
                epd.Removed -= Epd_Removed;
                epd.Dispose();
            }
            EpdRemoved?.Invoke(this, EventArgs.Empty);
        }

        private Task<IEpdResult> ReadEpd(IElectronicDosemeter epd, CancellationToken cancellationToken)
        {
            if (epd != null)
            {
                // Runs on the thread pool. Every failure except DeviceNotSupported is logged and
                // becomes a null result, which Read reports as a timeout.
                return Task.Run(async () =>
                {
                    IEpdResult sensorResult = null;

                    try
                    {
                        this.log.Debug(m => m("ReadEpd called on {0}.", epd.DisplayName));

                        // Only serial readers have their options refreshed before each read.
                        if (this.Reader is SerialEpdReader serialEpdReader)
                        {
                            serialEpdReader.UpdateEpdReaderOptionsForSession();
                        }

                        log.Debug(m => m("Start reading EPD"));
                        var sensorResults = (await epd.Read(cancellationToken)
                                                          .ConfigureAwait(continueOnCapturedContext: false));
                        // A read result that is not an IEpdResult becomes null here and is treated
                        // like a failed read.
                        sensorResult = sensorResults as IEpdResult;

                        log.Debug(m => m("ReadEpd complete on {0}.", epd.DisplayName));
                    }
                    catch (Sylenix.ElectronicDosemeter.DosemeterException dosEx)
                    {
                        // The log text treats this code as an early removal; sensorResult stays
                        // null, so Read reports a timeout.
                        if(dosEx.ErrorCode == DosemeterErrorCode.KeyAuthenticationFailedOnceRemovedSensor)
                        {
                            log.Debug(m => m("EPD was removed early, {0}", epd.DisplayName));
                            //Ignore this as it will currently throw the above error & return null.
                        }
                        else if (dosEx.ErrorCode == DosemeterErrorCode.DeviceNotSupported)
                        {
                            log.Warn(m => m("Device not supported when reading {0} - {1}, {2}.", epd.DisplayName, dosEx.ErrorCode, dosEx.Message));
                            // This is the only case that is rethrown. The exception leaves the
                            // task, and Read turns it into an error result that carries the code's
                            // display text.
                            throw new Exception(dosEx.ErrorCode.ToDisplayString());
                        }
                        else
                        {
                            log.Warn(m => m("An error occurred with code {0}, reading {1} - {2}. EPD considered to be removed early", dosEx.ErrorCode, epd.DisplayName, dosEx.LogMessage));
                        }
                    }
                    catch (Exception e)
                    {
                        // This includes cancellation from RemoveEpd or Dispose if the read
                        // surfaces it as an exception; the result stays null.
                        log.Error(m => m("An error occurred when reading {0}.", epd.DisplayName), e);
                    }

                    return sensorResult;
                });
            }
            else
            {
                return Task.FromResult<IEpdResult>(null);
            }
        }
    }
}
