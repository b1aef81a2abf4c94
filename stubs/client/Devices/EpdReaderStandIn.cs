// Stand-in for an EPD reader with one slot, a device: an EPD put in the slot is discovered, read, issued and returned
// as the client's issue/return session asks of a reader; taking it out ends the session. The EPD keeps what it is given
// (wearer, issued state, dose) from one insertion to the next.
using System;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Enums;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.EpdReader;
using Sylenix.IO.Ports.ComPort;

namespace BraviTra.Devices
{
    public class EpdReaderStandIn : IElectronicDosemeterReader, IComPortDevice
    {
        private class Discovered(EpdConnectionInfo info) : DosemeterDiscoveredEventArgs<EpdConnectionInfo>(info);

        private bool isDiscovering;

        public EpdReaderStandIn(Port port) => Port = port;

        public Port Port { get; }

        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>The EPD in the slot, or null.</summary>
        public EpdStandIn Slot { get; private set; }

        /// <summary>The beep the last session ended with.</summary>
        public DosemeterBeep? LastBeep { get; private set; }

        public event EventHandler<DosemeterDiscoveredEventArgs> EpdDiscovered;

        public void Insert(EpdStandIn epd)
        {
            Slot = epd;
            Discover();
        }

        public void Remove()
        {
            var epd = Slot;
            Slot = null;
            epd?.OnRemoved();
        }

        private void Discover()
        {
            if (isDiscovering && Slot != null)
                EpdDiscovered?.Invoke(this, new Discovered(new EpdConnectionInfo(ID, uint.Parse(Slot.SerialNumber), EpdGeneration.Mk2)));
        }

        public Task<bool> TryInitialize(CancellationToken token) => Task.FromResult(true);

        public Task StartDiscovery(CancellationToken token)
        {
            isDiscovering = true;
            Discover();
            return Task.CompletedTask;
        }

        public Task StopDiscovery(CancellationToken token)
        {
            isDiscovering = false;
            return Task.CompletedTask;
        }

        public Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token)
            => Task.FromResult<IElectronicDosemeter>(Slot?.SerialNumber == connectionInfo.SerialNo ? Slot : null);

        public Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None, bool waitForRemoval = true)
        {
            LastBeep = deviceBeep;
            return Task.CompletedTask;
        }

        public bool IsConnectionInfoValid(IDosemeterConnectionInfo connectionInfo) => connectionInfo is EpdConnectionInfo;

        public bool IsSessionValid(IElectronicDosemeter device) => device != null && device == Slot;

        /// <summary>The port is let go: discovery stops; the device and the EPD in its slot stay as they are.</summary>
        public void Dispose() => isDiscovering = false;

        public override string ToString() => Port.DisplayName;
    }

    /// <summary>
    /// An EPD: what it holds is read back as an EPD result; issuing stores the wearer and counts the issue (so a return
    /// reads one count more than its issue, as the client and the server pair them), returning clears the issued state.
    /// </summary>
    public class EpdStandIn(uint serialNumber) : IElectronicDosemeter
    {
        private readonly object syncRoot = new();

        public string SerialNumber { get; } = serialNumber.ToString();

        public string WearerId { get; private set; }

        public string WearerName { get; private set; }

        public string ActivityCode { get; private set; }

        public bool IsIssued { get; private set; }

        public int IssueCount { get; private set; }

        /// <summary>The Hp(10) dose in Sv accumulated since the last issue.</summary>
        public double Hp10Dose { get; set; }

        public bool IsConnected => true;

        public IDosemeterConnectionInfo ConnectionInfo => null;

        public string DisplayName => "EPD " + SerialNumber;

        public event EventHandler Removed;

        internal void OnRemoved() => Removed?.Invoke(this, EventArgs.Empty);

        /// <summary>A read takes a moment, as over the reader's infrared link.</summary>
        public async Task<SensorResult> Read(CancellationToken token)
        {
            await Task.Delay(TimeSpan.FromSeconds(1), token);
            lock (syncRoot)
            {
                return new EpdResult
                {
                    ID = Guid.NewGuid(),
                    SerialNo = SerialNumber,
                    Timestamp = DateTimeOffset.UtcNow,
                    OperatingStatus = OperatingStatus.EpdOn | (IsIssued ? OperatingStatus.EpdIssued : 0),
                    WearerId = IsIssued ? WearerId : null,
                    WearerName = IsIssued ? WearerName : null,
                    TaskId = IsIssued ? ActivityCode : null,
                    IssueCount = IssueCount,
                    EpdClock = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    Hp10Dose = Hp10Dose,
                    Hp10TotalDose = Hp10Dose,
                };
            }
        }

        public Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode, SensorSettings settings, CancellationToken token, byte? zoneId = null, QualaNor.SensorTypes.Units.Unit<QualaNor.SensorTypes.Units.DoseRate> doseRateUnit = null)
        {
            lock (syncRoot)
            {
                (WearerId, WearerName, ActivityCode, IsIssued, Hp10Dose) = (wearerId, wearerName, activityCode, true, 0);
                IssueCount++;
            }
            return Task.FromResult(new EpdIssueReturnResponse());
        }

        /// <summary>The EPD does not answer the return that clears it, as one taken out too soon; a test sets it.</summary>
        public bool FailsToClear { get; set; }

        public Task<EpdIssueReturnResponse> Return(CancellationToken token)
        {
            lock (syncRoot)
            {
                if (FailsToClear)
                {
                    throw new TimeoutException("The EPD did not answer the return.");
                }
                IsIssued = false;
            }
            return Task.FromResult(new EpdIssueReturnResponse());
        }

        public Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false) => Task.CompletedTask;

        public Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? clock, SensorSettings settings, CancellationToken token)
            => Task.FromResult(new EpdIssueReturnResponse());

        public Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null)
            => Task.FromResult(new EpdIssueReturnResponse());

        public GetSupportedFeaturesResponse GetSupportedFeatures() => new();

        public Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken) => Task.FromResult(new GetConfigurationStatusResponse());

        /// <summary>The EPD keeps no dose profile: there is nothing to read.</summary>
        public Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime, TimeSpan timeOffset, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task> onProgressPercent, CancellationToken cancellationToken)
            => onProgressPercent(100);

        public Task StartDisplayTest(CancellationToken token, int? testDuration) => Task.CompletedTask;

        public Task SetAccessLevel(byte levelId, string password, CancellationToken token) => Task.CompletedTask;

        public void Dispose()
        {
        }

        public override string ToString() => DisplayName;
    }
}
