/*
 * Drives IssueReturnSession against a fake reader that holds one fake EPD, whose Read result each
 * test supplies. The tests then check the read result the session records and the beep it asks the
 * reader to end with. Present builds the reader and the session and awaits StartSession, after
 * which EpdReadResult is already set. EndSession is called afterwards to see which beep reaches
 * FakeReader.EndSession. The constructor replaces process-wide state (the GUI-thread check, the
 * service provider and one setting) before each test.
 */
using BraviTra.Core;
using BraviTra.Core.Classes;
using BraviTra.Core.Extensions;
using BraviTra.Reader;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Settings.Abstractions;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Enums;
using Sylenix.CS.Models;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.EpdReader;
using Xunit;

namespace Backend.Tests.Client;

/// <summary>
/// Shares the Client collection with SettingsStorageTests. xUnit runs the tests of one collection
/// one at a time, so their writes to the static ServiceLocator and NotifyPropertyChanged never
/// overlap.
/// </summary>
[Collection("Client")]
public class IssueReturnSessionTests
{
    public IssueReturnSessionTests()
    {
        NotifyPropertyChanged.IsGuiThreadFunc = () => false;
        // Each test registers a new MemorySettings as the ISettings singleton, so no value written
        // by an earlier test carries over through the store.
        ServiceLocator.ServiceProvider = new ServiceCollection().AddSingleton<ISettings>(new SettingsStorageTests.MemorySettings()).BuildServiceProvider();
        // Set after the store is registered. Both tests expect an Ok or Error end beep, not None.
        Settings.Instance.IsEpdBeepEnabled = true;
    }

    private class Presented(EpdConnectionInfo info) : DosemeterDiscoveredEventArgs<EpdConnectionInfo>(info);

    /// <summary>An EPD in the reader's slot: answers a read with its result, or with the error it is given.</summary>
    private class FakeEpd(IDosemeterConnectionInfo info, Func<SensorResult> read) : IElectronicDosemeter
    {
        public bool IsConnected => true;
        public string SerialNumber => info.SerialNo;
        public IDosemeterConnectionInfo ConnectionInfo => info;
        public string DisplayName => "EPD " + info.SerialNo;
        public event EventHandler Removed { add { } remove { } }
        /// <summary>
        /// read() runs before Task.FromResult, so a throwing delegate makes Read throw at the call
        /// rather than return a faulted task. A caller that awaits it sees the same exception
        /// either way.
        /// </summary>
        public Task<SensorResult> Read(CancellationToken token) => Task.FromResult(read());
        public void Dispose() { }
        /// <summary>
        /// Only Read and the identity members work. This member and every operation below throw
        /// NotSupportedException, so a session that tried to issue, return or configure would fail
        /// the test.
        /// </summary>
        public Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode, SensorSettings settings, CancellationToken token, byte? zoneId = null, QualaNor.SensorTypes.Units.Unit<QualaNor.SensorTypes.Units.DoseRate> doseRateUnit = null) => throw new NotSupportedException();
        public Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false) => throw new NotSupportedException();
        public Task<EpdIssueReturnResponse> Return(CancellationToken token) => throw new NotSupportedException();
        public Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? clock, SensorSettings settings, CancellationToken token) => throw new NotSupportedException();
        public Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null) => throw new NotSupportedException();
        public GetSupportedFeaturesResponse GetSupportedFeatures() => throw new NotSupportedException();
        public Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime, TimeSpan timeOffset, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task> onProgressPercent, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task StartDisplayTest(CancellationToken token, int? testDuration) => throw new NotSupportedException();
        public Task SetAccessLevel(byte levelId, string password, CancellationToken token) => throw new NotSupportedException();
    }

    /// <summary>A reader holding one EPD; remembers the beep it ends the session with.</summary>
    private class FakeReader(Func<SensorResult> read) : IElectronicDosemeterReader
    {
        public DosemeterBeep? EndBeep { get; private set; }
        public Guid ID { get; } = Guid.NewGuid();
        /// <summary>
        /// Subscriptions are dropped and discovery finishes at once, because the EPD reaches the
        /// session directly through Presented.
        /// </summary>
        public event EventHandler<DosemeterDiscoveredEventArgs> EpdDiscovered { add { } remove { } }
        public Task StartDiscovery(CancellationToken token) => Task.CompletedTask;
        public Task StopDiscovery(CancellationToken token) => Task.CompletedTask;
        /// <summary>
        /// Each session wraps the connection info it is given in a new FakeEpd that shares the
        /// test's read delegate.
        /// </summary>
        public Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token) => Task.FromResult<IElectronicDosemeter>(new FakeEpd(connectionInfo, read));
        /// <summary>
        /// Records the requested beep for the tests to assert. waitForRemoval is ignored and the
        /// call returns at once.
        /// </summary>
        public Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None, bool waitForRemoval = true) { EndBeep = deviceBeep; return Task.CompletedTask; }
        public bool IsConnectionInfoValid(IDosemeterConnectionInfo connectionInfo) => true;
        public bool IsSessionValid(IElectronicDosemeter device) => true;
        public void Dispose() { }
    }

    private static async Task<(IssueReturnSession, FakeReader)> Present(Func<SensorResult> read)
    {
        var reader = new FakeReader(read);
        // The connection info carries this reader's ID and serial 123456. The assertions expect
        // that serial back, and "EPD 123456" is what FakeEpd.DisplayName gives for it.
        var session = new IssueReturnSession(reader, new Presented(new EpdConnectionInfo(reader.ID, 123456, EpdGeneration.Mk2)));
        await session.StartSession();
        return (session, reader);
    }

    [Fact]
    public async Task A_presented_EPD_is_read_as_issued_or_not_and_the_session_ends_with_an_ok_beep()
    {
        // EpdOn together with EpdIssued is expected to give Issued. The second session below sets
        // EpdOn alone and expects NotIssued.
        var (issued, reader) = await Present(() => new EpdResult { SerialNo = "123456", OperatingStatus = OperatingStatus.EpdOn | OperatingStatus.EpdIssued });
        Assert.True(issued.EpdReadResult.Success);
        Assert.Equal(EpdState.Issued, issued.EpdReadResult.State);
        Assert.Equal("123456", issued.EpdReadResult.Result.SerialNo);

        await issued.EndSession(false, CancellationToken.None);
        Assert.Equal(DosemeterBeep.Ok, reader.EndBeep);

        var (returned, _) = await Present(() => new EpdResult { SerialNo = "123456", OperatingStatus = OperatingStatus.EpdOn });
        Assert.Equal(EpdState.NotIssued, returned.EpdReadResult.State);
    }

    [Fact]
    public async Task An_unsupported_EPD_gives_a_failed_read_and_the_session_ends_with_an_error_beep()
    {
        // The delegate throws inside Read, standing for a reader that reports the device as
        // unsupported.
        var (session, reader) = await Present(() => throw new DosemeterException(DosemeterExceptionMessage.DeviceNotSupported));

        Assert.False(session.EpdReadResult.Success);
        Assert.Equal(EpdState.ReadNotCompleted, session.EpdReadResult.State);
        // A read error (not a timeout): the message names the EPD and keeps the reader's error inside.
        Assert.Contains("EPD 123456", session.EpdReadResult.Error.Message);
        Assert.NotNull(session.EpdReadResult.Error.InnerException);

        await session.EndSession(true, CancellationToken.None);
        Assert.Equal(DosemeterBeep.Error, reader.EndBeep);
    }
}
