/*
 * Keeps one IssueReturnSession per discovered dosemeter and feeds that session's read results into
 * the issue/return wizard while a server connection exists. When the reader changes, the discovery
 * subscription moves from the old reader to the new one. A discovery with a new serial number
 * resets the wizard, replaces the session, starts it on a background task and runs a server
 * lookup. Each EpdReadResult change then runs the checks for the current terminal mode and builds
 * the IssueReturnInfo handed to the wizard. The wizard exists only between server connect and
 * disconnect, so handlers copy Wizard into a local and null-check it before use across awaits.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Classes;
using BraviTra.Core.Net;
using QualaNor.SensorTypes;
using QualaNor.Observable.Models;
using Sylenix.Logging;
using BraviTra.Core.Ports;
using BraviTra.Core.ViewModels.Server.Responses;
using BraviTra.Reader;
using QualaNor.SensorTypes.Rpc1000;
using BraviTra.Core.Resources;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.RadFlash;
using static Sylenix.Logging.LogHelper;

namespace BraviTra.Core.ViewModels
{
    public class IssueReturnViewModel : DetailPageViewModel
    {
        private IssueReturnWizardViewModel wizard;
        
        /// <summary>
        /// Set and later completed by OnDiscoveredEpdChanged, whether its lookup succeeds, fails or
        /// is skipped. OnEpdChanged awaits it so that a read result is processed only after the
        /// discovery-time sensor creation and info lookup have finished. It stays null until the
        /// first discovery.
        /// </summary>
        private TaskCompletionSource<object> discoveredEpdChangedTaskCompletionSource;

        /// <summary>
        /// At most one live session; it is disposed and replaced on a new serial number, a reader
        /// swap or a wizard reset.
        /// </summary>
        private IssueReturnSession session;

        private static ILogger log => GetLogger<IssueReturnViewModel>();

        public IssueReturnViewModel(MasterPageViewModel masterPageViewModel) : base(masterPageViewModel)
        {
            // Handling the change before it happens keeps the outgoing reader reachable as
            // OldValue, so its discovery can be stopped and its event unhooked.
            DeviceSelector.AttachPropertyChanging<ComPortDeviceSelector>(m => m.EpdReader, OnReaderChanging, true);
            Init();
        }

        public override void Dispose()
        {
            DeviceSelector.DetachPropertyChanging<ComPortDeviceSelector>(m => m.EpdReader, OnReaderChanging, true);
            DisposeSession();
            base.Dispose();
        }

        public IssueReturnWizardViewModel Wizard
        {
            get => wizard;
            private set => SetProperty(ref wizard, value);
        }

        public IssueReturnSession Session
        {
            get => session;
            private set => SetProperty(ref session, value);
        }

        private void DisposeSession()
        {
            // Handlers are removed before Dispose so a torn-down session no longer drives
            // OnEpdRemoved or OnEpdChanged.
            if (Session != null)
            {
                Session.EpdRemoved -= OnEpdRemoved;
                Session.DetachPropertyChanged<IssueReturnSession>(m => m.EpdReadResult, OnEpdChanged, false);
                Session.Dispose();
                Session = null;
            }
        }

        /// <summary>
        /// Being async void, any exception escaping here could not be observed by a caller, so the
        /// catch logs everything. After the first ConfigureAwait(false) the remaining steps may run
        /// off the calling thread.
        /// </summary>
        private async void OnReaderChanging(object sender, Sylenix.CS.EventArguments.PropertyChangingEventArgs args)
        {
            try
            {
                if (args.OldValue is IElectronicDosemeterReader { } oldValue)
                {
                    await oldValue.StopDiscovery(CancellationToken.None).ConfigureAwait(false);
                    oldValue.EpdDiscovered -= OnEpdDiscovered;
                    DisposeSession();
                }

                if (args.NewValue is IElectronicDosemeterReader { } newValue)
                {
                    // Discovery is stopped first so the new reader starts from a stopped state.
                    // The handler is attached before StartDiscovery so no early discovery event is
                    // missed.
                    await newValue.StopDiscovery(CancellationToken.None).ConfigureAwait(false);
                    newValue.EpdDiscovered += OnEpdDiscovered;
                    await newValue.StartDiscovery(CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when handling the reader changing event.", ex);
            }
        }

        public void OnEpdDiscovered(object sender, DosemeterDiscoveredEventArgs args)
        {
            // Sender is null when it is not a reader; the session is then built with a null
            // reader.
            var reader = sender as IElectronicDosemeterReader;

            if (args == null)
            {
                return;
            }

            // Rediscovering the same serial number keeps the current session. For example, with a
            // session for serial A, another discovery of A does nothing, while a discovery of B
            // resets the wizard, disposes the A session and starts one for B.
            if (Session == null || Session?.DiscoveredEpd?.SerialNo != args.SerialNo)
            {
                OnDiscoveredEpdChanging();
                DisposeSession();

                var newSession = new IssueReturnSession(reader, args);
                Session = newSession;
                newSession.EpdRemoved            += OnEpdRemoved;
                newSession.AttachPropertyChanged<IssueReturnSession>(m => m.EpdReadResult, OnEpdChanged, true);

                // Fire-and-forget, so the discovery handler returns without waiting for the
                // session to start. If the inner handler itself throws, for example because Wizard
                // is null when the error is stored, the outer catch logs it rather than leaving
                // the task faulted.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        try
                        {
                            await newSession.StartSession();
                        }
                        catch (Exception ex)
                        {
                            log.Error("An error occurred when starting the issue return session.", ex);
                            Wizard.Error = ex;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred when starting the issue return session.", ex);
                    }
                });

                // Before a server connection there is no wizard; OnServerConnected passes the
                // current Session in when the wizard is created.
                if (Wizard != null)
                {
                    Wizard.Session = newSession;
                }

                // Not awaited, but its completion source is stored before its first await, so it
                // is in place by the time this call returns.
                OnDiscoveredEpdChanged(args);
            }
        }

        /// <summary>
        /// Removal only resets the wizard; the session is kept until a different serial number is
        /// discovered or the wizard resets.
        /// </summary>
        private void OnEpdRemoved(object sender, EventArgs e)
        {
            OnDiscoveredEpdChanging();
        }

        protected override void OnServerConnected()
        {
            // Passing the current Session lets a dosemeter discovered before the connection carry
            // straight into the new wizard.
            Wizard = new IssueReturnWizardViewModel(Client, DeviceSelector, ReinsertedEpdCacheService) { Session = Session };
            Wizard.WizardReset += Wizard_WizardReset;
            // Replays the current read result so the new wizard receives info without waiting for
            // another read.
            OnWizardChanged();
        }

        private void Wizard_WizardReset(object sender, EventArgs e)
        {
            DisposeSession();
        }

        protected override void OnServerDisconnected()
        {
            if (Wizard != null)
            {
                OnWizardChanged();
                Wizard.WizardReset -= Wizard_WizardReset;
                Wizard.Dispose();
                Wizard = null;
            }

            DeviceSelector.Restart();
        }

        private void OnWizardChanged()
        {
            // Session may be null here; OnEpdChanged's type check then skips all processing.
            OnEpdChanged(Session, new PropertyChangedEventArgs(nameof(Session.EpdReadResult)));
        }

        private void OnDiscoveredEpdChanging()
        {
            Wizard?.Reset();
        }

        private async void OnDiscoveredEpdChanged(DosemeterDiscoveredEventArgs args)
        {
            // RunContinuationsAsynchronously keeps any OnEpdChanged awaiting this task from
            // resuming inline inside TrySetResult. The finally completes the task on every path,
            // so no waiter hangs.
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                discoveredEpdChangedTaskCompletionSource = tcs;
                // A local copy, because a server disconnect can set Wizard to null during the
                // awaits below.
                var safeWizard = Wizard;

                if (safeWizard != null && args != null)
                {
                    try
                    {
                        var sensorType = args.ConnectionInfo.SensorType;
                        var serialNo = args.SerialNo;

                        // Only sensor types that support Bluetooth issue/return get a lookup at
                        // discovery time. Others receive their info once a read result arrives in
                        // OnEpdChanged.
                        if (sensorType?.IsBluetoothIssueReturnSupported() == true)
                        {
                            await EnsureSensorIsCreated(sensorType, serialNo).ConfigureAwait(false);

                            var info = await Client.GetIssueReturnInfo(sensorType, serialNo).ConfigureAwait(false);
                            safeWizard.Info = info;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred when processing the EPD changed event.", ex);
                    }
                }
            } 
            finally
            {
                tcs.TrySetResult(null);
            }
        }
        
        /// <summary>
        /// Creates the sensor record on the server when it is missing and the setting allows it.
        /// Otherwise it only logs a warning and returns normally, so callers continue. An
        /// HttpRequestException from AddSensor is rethrown with the restart-device hint appended;
        /// other exceptions pass through unchanged.
        /// </summary>
        private async Task EnsureSensorIsCreated(SensorType sensorType, string serialNo)
        {
            if (sensorType == null)
                throw new ArgumentNullException(nameof(sensorType));
            
            var sensor = await Client.FindSensor(sensorType.ID, serialNo).ConfigureAwait(false);

            if (sensor == null)
            {
                if (Settings.Instance.IsInstrumentCreationDuringIssueEnabled == false)
                {
                    log.Warn(m => m(LocalizedText.QualaNorClientException_NotAllowedToCreateInstrument));
                }
                else
                {
                    try
                    {
                        await Client.AddSensor(sensorType.ID, serialNo).ConfigureAwait(false);
                    }
                    catch (HttpRequestException ex)
                    {
                        throw new Exception(ex.Message + Environment.NewLine + Environment.NewLine + LocalizedText.IssueReturnViewModel_RestartYourDevice, ex);
                    }
                }
            }
        }
        
        private async void OnEpdChanged(object sender, PropertyChangedEventArgs args)
        {
            try
            {
                // Add a delay to force the current task to the back of the async machinery
                await Task.Run(() => { }).ConfigureAwait(false);
                                                                                       
                // With no discovery yet, the field is null and processing continues at once.
                await (discoveredEpdChangedTaskCompletionSource?.Task ?? Task.CompletedTask).ConfigureAwait(false);
                
                if (sender is IssueReturnSession session)
                {
                    var safeWizard = Wizard;

                    // If the server is disconnected or there is no wizard, the result is ignored
                    // here; OnServerConnected replays it later through OnWizardChanged.
                    if (session.EpdReadResult != null && ServerStatus == ServerStatus.Connected && safeWizard != null)
                    {
                        if (session.EpdReadResult.Success)
                        {
                            try
                            {
                                var result = session.EpdReadResult.Result;

                                // Single throws InvalidOperationException when zero or several
                                // supported types match the result's runtime type, so the
                                // exception lands in the first catch below.
                                var sensorType = Server.Sensor.SUPPORTED_SENSOR_TYPES.Single(m => m.ResultsType == result.GetType());
                                var serialNo   = result.SerialNo;

                                await EnsureSensorIsCreated(sensorType, serialNo).ConfigureAwait(false);

                                var baseResult = result as BaseEpdResult;
                                // Null for results that are not BaseEpdResult, so the lookup then
                                // runs without an issue count.
                                var issueCount = baseResult?.IssueCount;
                                var info       = await Client.GetIssueReturnInfo(sensorType, serialNo, issueCount).ConfigureAwait(false);

                                // In Transfer mode, a server record already issued with the same
                                // IssueCount is kept. Otherwise the old record is returned and
                                // info is fetched again: for example, server count 4 and device
                                // count 5 returns the old issue first. ClearDose replaces the
                                // server info with a fresh valid one that has no Record.
                                switch (Settings.Instance.TerminalMode)
                                {
                                    case TerminalMode.Transfer:
                                        if (result is not BaseEpdResult)
                                        {
                                            throw new NotSupportedException(string.Format(LocalizedText.TransferNotSupported, sensorType.Name));
                                        }
                                        else if (session.EpdReadResult.State != EpdState.Issued)
                                        {
                                            throw new InvalidOperationException(string.Format(LocalizedText.EpdNotIssued, AppState.Instance.DosimetrySystemName));
                                        }
                                        else if (info.IsIssued)
                                        {
                                            if (info.IssueResult is BaseEpdResult existingIssue &&
                                                result is BaseEpdResult newResult
                                                && existingIssue?.IssueCount == newResult.IssueCount)
                                            {
                                                
                                            }
                                            else
                                            {
                                                await Client.Return(info.Record).ConfigureAwait(false);
                                                info = await Client.GetIssueReturnInfo(sensorType, serialNo, issueCount).ConfigureAwait(false);
                                            }
                                        }

                                        break;
                                        
                                    case TerminalMode.ClearDose:
                                        info = new IssueReturnInfo { IsValid = true, SensorType = sensorType, SerialNo = serialNo };
                                        break;

                                    case TerminalMode.DoseCheckIn:
                                        if (result is not RadFlashResult)
                                        {
                                            throw new NotSupportedException(string.Format(LocalizedText.DoseCheckInNotSupported, sensorType.Name));
                                        }
                                        break;

                                    case TerminalMode.AlarmUpdate:
                                        if (result is not BaseEpdResult)
                                        {
                                            throw new NotSupportedException(string.Format(LocalizedText.AlarmUpdateNotSupported, sensorType.Name));
                                        }
                                        else if (session.EpdReadResult.State != EpdState.Issued)
                                        {
                                            throw new InvalidOperationException(LocalizedText.AlarmUpdate_EpdNotIssued);
                                        }
                                        else if (string.IsNullOrWhiteSpace(session.EpdReadResult.Result?.WearerId))
                                        {
                                            throw new InvalidOperationException(LocalizedText.AlarmUpdate_EpdMissingWearerId);
                                        }
                                        break;

                                    default:
                                        break;
                                }

                                // A result that is not a SensorResult throws InvalidCastException
                                // here, which is handled by the general catch.
                                info.SensorResult = (SensorResult)result;

                                // A record already issued means this read is its return; otherwise
                                // the read becomes the issue result.
                                if (info.Record != null)
                                {
                                    if (info.IsIssued)
                                    {
                                        info.Record.ReturnResult = result;
                                    }
                                    else
                                    {
                                        info.Record.IssueResult =  result;
                                    }
                                }


                                safeWizard.Info = info;
                            }
                            catch (InvalidOperationException ex)
                            {
                                safeWizard.Error = ex;
                                log.Warn("Transfer attempted with EPD that was not issued");
                            }
                            catch (Exception ex)
                            {
                                // Other failures are wrapped in a message naming the discovered
                                // serial number, with the original message appended.
                                var message = string.Format(LocalizedText.GetIssueReturnInfo_Error_MessageFormat, session.DiscoveredEpd.SerialNo);
                                safeWizard.Error = new Exception(message + " " + ex.Message, ex);
                                log.Error("An error occurred when setting the wizard info.", ex);
                            }
                        }
                        else
                        {
                            // A failed read passes the session's own error straight to the wizard.
                            safeWizard.Error = session.EpdReadResult.Error;
                            log.Error("An error occurred when reading the EPD.", session.EpdReadResult.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when processing the EPD changed event.", ex);
            }
        }
    }
}
