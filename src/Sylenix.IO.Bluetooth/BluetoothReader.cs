/*
 * Abstract reader that turns Bluetooth scan results into dosemeter discovery, session and
 * telemetry events, leaving radio access and session creation to subclasses. Each scan result
 * handed to ProcessScanResult goes to the announcer for telemetry. If its advertisement parses,
 * its RSSI is mapped to a region using a per-sensor-type filter configuration, and that region is
 * fed to a smoother. Devices seen really close while discovering are held in a cache keyed by
 * Bluetooth address, which expires entries and so drops the session device after prolonged
 * silence. Reader state is a set of flags changed within this class only through AddState,
 * RemoveState and SetState, whose StateChanged event lets EndSession wait for a session to end.
 */
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Extensions;
using Sylenix.IO.Bluetooth.Advertisements;
using Sylenix.IO.Bluetooth.Advertisements.RadFlash;
using Sylenix.IO.Bluetooth.Discovery;
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using QualaNor.Providers;
using BraviTra.Reader.Bluetooth.Interfaces;
using QualaNor.SensorTypes;
using Sylenix.ElectronicDosemeter;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Discovery;

namespace Sylenix.IO.Bluetooth
{
	/// <summary>
	/// Bluetooth reader (detects Bluetooth based EPDs).
	/// </summary>
	public abstract class BluetoothReader : ElectronicDosemeterReader<IBluetoothDosemeter, BluetoothConnectionInfo>, IBluetoothReader, Sylenix.Telemetry.ITelemetryReceiver
	{
		/// <summary>
		/// The time out until a previously discovered EPD is considered no longer available.
		/// </summary>
		public static TimeSpan OutOfRangeTimeout { get; set; } = TimeSpan.FromSeconds(15);

		private static readonly TimeSpan STATE_CHANGE_TIMEOUT = TimeSpan.FromSeconds(10);
		
		/// <summary>
		/// RSSI configurations keyed by sensor type ID, filled by SetRssiConfiguration; a sensor
		/// type without an entry falls back to DefaultReaderFilterConfiguration.
		/// </summary>
		protected IDictionary<Guid, RssiFilterConfiguration> readerFilterConfigurations;
		
		/// <summary>
		/// Raised by SetState only after OnStateChanged has completed; WaitForStateChange
		/// subscribes to it.
		/// </summary>
		protected event EventHandler? StateChanged;

		/// <summary>
		/// Region of the most recent parsed advertisement; starts at LostContact and is reset there
		/// when the session EPD is removed.
		/// </summary>
		private RssiRegion currentDiscoveredEpdRegion = RssiRegion.LostContact;
		/// <summary>
		/// Mirrors the smoother's CurrentRegion through OnRegionSmootherCurrentRegionChanged.
		/// </summary>
		private RssiRegion currentDiscoveredEpdSmoothedRegion = RssiRegion.LostContact;
		private readonly RegionSmoother regionSmoother;
		private readonly BluetoothAnnouncer bluetoothAnnouncer;

		/// <summary>
		/// Discovered devices keyed by Bluetooth address; each entry carries the event args raised
		/// on first sighting, and its expiry calls OnCacheExpired.
		/// </summary>
		private readonly InMemoryCacheClient<UInt64, BluetoothDosemeterDiscoveredEventArgs> deviceDiscoveryCache;
		private readonly IBluetoothDosemeterFactory dosemeterFactory;

		private BluetoothReaderState state;

		// The RSSI filter margin that is added above the 'out of range' power level.
		protected const uint RSSI_FILTER_MARGIN = 1;
		/// <summary>
		/// Upper bound that GetMaxRssiFilter clamps its result to.
		/// </summary>
		public const Int32 MAX_RSSI_VALUE = 99;

		/// <summary>
		/// Evaluated on every access, prefixing each message with the port descriptor.
		/// </summary>
		private ILogger log => LogHelper.GetLogger<BluetoothReader>().WithFormat($"{this.Port.Descriptor} | {{0}}");

		/// <summary>
		/// Parser set handed to TryParse for every scan result; it holds a single RadFlash parser.
		/// </summary>
		private static readonly IReadOnlyCollection<BluetoothAdvertisementParser> BLUETOOTH_ADVERTISEMENT_PARSERS =
			new[]
				{
					new RadFlashAdvertisementParser(),
				};

		protected virtual RssiFilterConfiguration DefaultReaderFilterConfiguration => RssiFilterConfiguration.Default;

		/// <summary>
		/// Only the port is null-checked; the subscriptions made here are undone in Dispose.
		/// </summary>
		public BluetoothReader(Port port, IBluetoothDosemeterFactory dosemeterFactory)
		{
			this.Port = port ?? throw new ArgumentNullException(nameof(port), "Port cannot be null.");

			this.readerFilterConfigurations = new Dictionary<Guid, RssiFilterConfiguration>();

			this.regionSmoother = new RegionSmoother();
			// Keeps CurrentDiscoveredEpdSmoothedRegion in step with the smoother's own region.
			this.regionSmoother.AttachPropertyChanged<RegionSmoother>(m => m.CurrentRegion, OnRegionSmootherCurrentRegionChanged, true);

			this.deviceDiscoveryCache = new InMemoryCacheClient<UInt64, BluetoothDosemeterDiscoveredEventArgs>();
			this.dosemeterFactory = dosemeterFactory;

			this.bluetoothAnnouncer = new BluetoothAnnouncer();
			this.bluetoothAnnouncer.MeasurementReceived += BluetoothAnnouncer_MeasurementReceived;
			this.bluetoothAnnouncer.BytesReceived += BluetoothAnnouncer_BytesReceived;
		}
		
		/// <summary>
		/// Handlers are detached before each owned object is disposed so the announcer and smoother
		/// stop calling back into this reader.
		/// </summary>
		public override void Dispose()
		{
			this.bluetoothAnnouncer.BytesReceived -= BluetoothAnnouncer_BytesReceived;
			this.bluetoothAnnouncer.MeasurementReceived -= BluetoothAnnouncer_MeasurementReceived;
			this.bluetoothAnnouncer.Dispose();

			this.deviceDiscoveryCache.Dispose();

			this.regionSmoother.DetachPropertyChanged<RegionSmoother>(m => m.CurrentRegion, OnRegionSmootherCurrentRegionChanged, true);
			this.regionSmoother.Dispose();
		}

		public Port Port { get; }

		/// <summary>
		/// Non-Bluetooth devices are ignored. With waitForRemoval false the device is told it was
		/// removed and the method returns at once; otherwise it waits only if a session is active.
		/// </summary>
		public override async Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.None, Boolean waitForRemoval = true)
		{
			if (device is IBluetoothDosemeter epdToEnd)
			{
				if (!waitForRemoval)
				{
					epdToEnd.DeviceRemoved();
				}

				else if (this.State.HasFlag(BluetoothReaderState.InSession))
				{
					this.log.Debug(m => m("Waiting for {0} to be removed...", device.DisplayName));
					// Completes when RemoveEpd clears InSession, or when the token is cancelled,
					// in which case the wait ends normally without throwing.
					await WaitForStateChange(state => !state.HasFlag(BluetoothReaderState.InSession), token)
						.ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Hides the base Epd with the Bluetooth type; set by StartSession and cleared by RemoveEpd
		/// when serial numbers match.
		/// </summary>
		public new IBluetoothDosemeter? Epd { get; protected set; }

		/// <summary>
		/// RemoveEpd is started on the thread pool and not awaited, so the Removed event returns at
		/// once; any failure is only logged.
		/// </summary>
		protected virtual void OnEpdRemoved(object? sender, EventArgs e)
		{
			if (sender is IBluetoothDosemeter epdRemoved)
			{
				_ = Task.Run(async () =>
				{
					try
					{
						await RemoveEpd(epdRemoved, CancellationToken.None).ConfigureAwait(false);
					}
					catch (Exception ex)
					{
						this.log.Error(m => m("Error removing {0}.", epdRemoved.DisplayName), ex);
					}
				});
			}
		}

		public override Task StartDiscovery(CancellationToken cancellationToken)
		{
			return this.AddState(BluetoothReaderState.InDiscovery, cancellationToken);
		}

		/// <summary>
		/// Throws ArgumentException for non-Bluetooth connection info. Any existing EPD is dropped,
		/// a subclass session is wrapped by the factory, and InSession is added last.
		/// </summary>
		public override async Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token)
		{
			if (!(connectionInfo is BluetoothConnectionInfo bluetoothConnectionInfo))
			{
				throw new ArgumentException("Connection information is not a BluetoothConnectionInfo", nameof(connectionInfo));
			}

			// Epd is replaced just below, so when RemoveEpd later runs for the old device it
			// compares serial numbers with the new Epd before clearing session state.
			this.Epd?.DeviceRemoved();
			//Connect to the device
			IBluetoothSession session = CreateBluetoothSession(bluetoothConnectionInfo.SerialNo, bluetoothConnectionInfo.BluetoothAddress);

			this.Epd = this.dosemeterFactory.Create(session);
			// Local copy keeps the returned instance fixed even if Epd is reassigned before this
			// method returns.
			var epd = this.Epd;
			epd.Removed += OnEpdRemoved;

			await AddState(BluetoothReaderState.InSession, token).ConfigureAwait(false);
			return epd;
		}

		public override Task StopDiscovery(CancellationToken cancellationToken)
		{
			return RemoveState(BluetoothReaderState.InDiscovery, cancellationToken);
		}

		public System.Threading.Tasks.Task StartReceiving(System.Threading.CancellationToken cancellationToken)
		{
			return this.AddState(BluetoothReaderState.InTelemetry, cancellationToken);
		}

		public System.Threading.Tasks.Task StopReceiving(System.Threading.CancellationToken cancellationToken)
		{
			return this.RemoveState(BluetoothReaderState.InTelemetry, cancellationToken);
		}

		/// <summary>
		/// Replaces any earlier configuration with the same SensorTypeId.
		/// </summary>
		public void SetRssiConfiguration(RssiFilterConfiguration rssiFilterConfiguration)
		{
			this.readerFilterConfigurations.AddOrUpdate(rssiFilterConfiguration.SensorTypeId, rssiFilterConfiguration);
		}

		public abstract Task<Boolean> TryInitialize(CancellationToken token);
		protected abstract IBluetoothSession CreateBluetoothSession(String serialNo, UInt64 bluetoothAddress);

		public event EventHandler? CurrentDiscoveredEpdRegionChanged;
		public event EventHandler? CurrentDiscoveredEpdSmoothedRegionChanged;
		public event EventHandler<MeasurementReceivedEventArgs>? MeasurementReceived;
		public event EventHandler<BytesEventArgs>? BytesReceived;
		public event EventHandler<BytesEventArgs>? BytesSent;

		public RssiRegion CurrentDiscoveredEpdRegion
		{
			get => this.currentDiscoveredEpdRegion;
			// The change event fires only when the value actually differs.
			private set
			{
				if (this.currentDiscoveredEpdRegion != value)
				{
					this.currentDiscoveredEpdRegion = value;
					OnCurrentDiscoveredEpdRegionChanged();
				}
			}
		}

		public RssiRegion CurrentDiscoveredEpdSmoothedRegion
		{
			get => this.currentDiscoveredEpdSmoothedRegion;
			private set
			{
				if (this.currentDiscoveredEpdSmoothedRegion != value)
				{
					this.currentDiscoveredEpdSmoothedRegion = value;
					OnCurrentDiscoveredEpdSmoothedRegionChanged();
				}
			}
		}

		/// <summary>
		/// A null EPD is ignored. Passing a new expiry to TryGet refreshes the entry; with no
		/// timeout, for example, it expires OutOfRangeTimeout (15 s by default) from now.
		/// </summary>
		protected void KeepAlive(IBluetoothDosemeter? epd, TimeSpan? timeout = default)
		{
			if (epd != null)
			{
				this.deviceDiscoveryCache.TryGet(epd.BluetoothAddress, out _, DateTime.UtcNow.Add(timeout ?? OutOfRangeTimeout));
			}
		}

		/// <summary>
		/// Every scan result reaches the announcer, even one no parser understands; only parsed
		/// advertisements affect regions and the discovery cache.
		/// </summary>
		protected virtual void ProcessScanResult(IBluetoothScanResult scanResult, IBluetoothDosemeter? epd)
		{
			this.bluetoothAnnouncer.Enqueue(scanResult);

			// Process scan results.
			if (BLUETOOTH_ADVERTISEMENT_PARSERS.TryParse(scanResult, out BluetoothAdvertisement advertisement))
			{
				SensorType sensorType = advertisement!.GetSensorType();

				// A custom configuration for the advertisement's sensor type wins over the
				// default.
				RssiFilterConfiguration rssiFilterConfiguration = this.readerFilterConfigurations.TryGetValue(sensorType.ID,
					out RssiFilterConfiguration? customRssiConfiguration)
					? customRssiConfiguration
					: this.DefaultReaderFilterConfiguration;

				var calculator = new RssiDistanceCalculator(rssiFilterConfiguration);

				var bluetoothAddress = scanResult.BluetoothAddress;
				var approximateDistance = calculator.GetApproximateDistance(scanResult.Rssi);
				var canPair = scanResult.AdvertisementData.IsConnectable;
				var region = calculator.GetRegion(scanResult.Rssi);

				this.log.Debug(m => m(
					"Detected {0} with name: {1}, address:{2}, signal:{3}dBi, approx distance:{4:f2}m, region:{5}, can pair:{6}, state: {7}",
					advertisement.BluetoothDeviceType, scanResult.AdvertisementData.LocalName?.Trim(), bluetoothAddress.ToMacAddress(),
					scanResult.Rssi, approximateDistance.TotalMeters, region, canPair, this.state));

				// The raw region updates on every parsed advertisement; the smoother may then
				// change the smoothed region through its subscription.
				this.CurrentDiscoveredEpdRegion = region;
				this.regionSmoother.NewAdvertisement(region);

				// The first sighting creates the entry and raises EpdDiscovered once; later
				// sightings only push expiry to now plus OutOfRangeTimeout. A really-close
				// advertisement with a non-null epd skips this branch and falls through to
				// KeepAlive.
				if (region == RssiRegion.ReallyClose && this.state.HasFlag(BluetoothReaderState.InDiscovery) && epd == null)
				{
					this.deviceDiscoveryCache.UpdateOrCreate(bluetoothAddress, (item, action) =>
					{
						if (action == CacheAction.Created)
						{
							var discoveredArgs = new BluetoothConnectionInfo(ID, sensorType, advertisement.SerialNumber, advertisement.DosemeterMake, bluetoothAddress);
							var discoveredEventArgs = new BluetoothDosemeterDiscoveredEventArgs(discoveredArgs);

							OnEpdDiscovered(discoveredEventArgs);
							item.Value = discoveredEventArgs;
							item.RegisterExpiredCallback(OnCacheExpired);
						}

						return item.Value!;
					}, DateTime.UtcNow.Add(OutOfRangeTimeout));
				}

				else if (region == RssiRegion.LostContact)
				{
					// The out-of-range message is logged only when an entry existed for this
					// address.
					if (this.deviceDiscoveryCache.TryRemove(bluetoothAddress, out BluetoothDosemeterDiscoveredEventArgs discoveredEventArgs, true) && discoveredEventArgs != null)
					{
						this.log.Debug(m => m("{0} out of range ({1}dBi)", discoveredEventArgs, scanResult.Rssi));
					}
				}

				else if (epd != null)
				{
					this.KeepAlive(epd);
				}
			}
		}

		/// <summary>
		/// Only an expired entry whose serial matches the current Epd ends the session; other
		/// discovered devices just drop out of the cache.
		/// </summary>
		private void OnCacheExpired(Object? sender, EventArgs e)
		{
			IBluetoothDosemeter? dosemeter = this.Epd;

			if (sender is InMemoryCacheEntry<BluetoothDosemeterDiscoveredEventArgs> cacheEntry && cacheEntry.Value.SerialNo == dosemeter?.SerialNumber)
			{
				this.log.Debug(m => m("{0} gone away or no longer responding, and will be removed.", cacheEntry.Value));

				dosemeter!.DeviceRemoved();
			}
		}

		/// <summary>
		/// Unsubscribes, clears session state if this is the current Epd (releasing EndSession
		/// waiters via InSession), drops its cache entry, then disposes it; dispose errors are
		/// logged, not thrown.
		/// </summary>
		protected virtual async Task RemoveEpd(IBluetoothDosemeter epd, CancellationToken cancellationToken)
		{
			if (epd != null)
			{
				this.log.Debug(m => m("{0} disconnected.", epd.DisplayName));

				epd.Removed -= OnEpdRemoved;

				if (this.Epd.SerialNumber == epd.SerialNumber)
				{
					this.Epd = null;
					this.CurrentDiscoveredEpdRegion = RssiRegion.LostContact;
					this.CurrentDiscoveredEpdSmoothedRegion = RssiRegion.LostContact;
					await RemoveState(BluetoothReaderState.InSession, cancellationToken).ConfigureAwait(false);
				}

				this.deviceDiscoveryCache.TryRemove(epd.BluetoothAddress, false);

				try
				{
					epd.Dispose();
				}
				catch (Exception ex)
				{
					this.log.Error(m => m("Error whilst disposing of EPD with serial {0}.", epd.SerialNumber), ex);
				}
			}
		}

		/// <summary>
		/// ORs the flag in; for example InDiscovery plus InSession gives InDiscovery|InSession, and
		/// adding a flag already set leaves State equal, so SetState does nothing. SetState
		/// receives CancellationToken.None rather than the caller's token.
		/// </summary>
		protected async Task AddState(BluetoothReaderState state, CancellationToken cancellationToken)
		{
			var newState = this.State | state;

			await this.SetState(newState, CancellationToken.None).ConfigureAwait(false);
		}

		/// <summary>
		/// Clears the flag with AND NOT; clearing a flag that is not set is a no-op.
		/// </summary>
		protected async Task RemoveState(BluetoothReaderState state, CancellationToken cancellationToken)
		{
			var newState = this.State & ~state;
			await this.SetState(newState, CancellationToken.None).ConfigureAwait(false);
		}

		/// <summary>
		/// State is stored before the subclass hook is awaited, and StateChanged is raised after
		/// it, so waiters resume only once the subclass has reacted.
		/// </summary>
		protected async Task SetState(BluetoothReaderState newState, CancellationToken cancellationToken)
		{
			var oldState = this.State;

			if (oldState != newState)
			{
				this.log.Debug(m => m("Changing state from {0} to {1}...", oldState, newState));
				this.State = newState;
				this.log.Debug(m => m("Changed state from {0} to {1}.", oldState, newState));

				await OnStateChanged(oldState, newState, cancellationToken).ConfigureAwait(false);
				this.StateChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Subclass hook; the base version does nothing.
		/// </summary>
		protected virtual Task OnStateChanged(BluetoothReaderState oldState, BluetoothReaderState newState, CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		protected BluetoothReaderState State
		{
			get => this.state;
			private set => this.state = value;
		}

		private void OnCurrentDiscoveredEpdRegionChanged()
		{
			this.log.Debug(m => m("Current discovered epd region changed to: {0}", this.CurrentDiscoveredEpdRegion));
			CurrentDiscoveredEpdRegionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnCurrentDiscoveredEpdSmoothedRegionChanged()
		{
			this.log.Debug(m => m("Current discovered epd smoothed region changed to: {0}", this.CurrentDiscoveredEpdSmoothedRegion));
			CurrentDiscoveredEpdSmoothedRegionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnRegionSmootherCurrentRegionChanged(RegionSmoother regionSmoother, PropertyChangedEventArgs args)
		{
			CurrentDiscoveredEpdSmoothedRegion = regionSmoother.CurrentRegion;
		}

		/// <summary>
		/// Wait until the provided state change is true.
		/// </summary>
		/// <param name="onlyForState">Condition the reader state has to meet.</param>
		protected async Task WaitForStateChange(Func<BluetoothReaderState, Boolean> onlyForState, CancellationToken cancellationToken)
		{
			// Asynchronous continuations keep the waiting code from running inline inside
			// SetState's event raise or the cancellation callback.
			var waitForStateChange = new TaskCompletionSource<Boolean>(TaskCreationOptions.RunContinuationsAsynchronously);

			using (cancellationToken.Register(() => waitForStateChange.TrySetResult(false)))
			{
				EventHandler eventHandler = (sender, e) =>
				{
					if (onlyForState(this.State))
					{
						waitForStateChange.TrySetResult(true);
					}
				};

				try
				{
					// Subscribing before checking the current state means a change between the
					// check and the subscription cannot be missed; an already satisfied condition
					// completes at once.
					this.StateChanged += eventHandler;

					if (onlyForState(this.State))
					{
						waitForStateChange.TrySetResult(true);
					}

					await waitForStateChange.Task.ConfigureAwait(false);
				}
				finally
				{
					// Always unsubscribes, whether the wait ended by success or cancellation.
					this.StateChanged -= eventHandler;
				}
			}
		}

		/// <summary>
		/// Re-raises announcer events with this reader as sender.
		/// </summary>
		private void BluetoothAnnouncer_MeasurementReceived(Object? sender, MeasurementReceivedEventArgs e)
		{
			this.MeasurementReceived?.Invoke(this, e);
		}
		
		private void BluetoothAnnouncer_BytesReceived(Object? sender, BytesEventArgs e)
		{
			this.BytesReceived?.Invoke(this, e);
		}

		/// <summary>
		/// Uses the configuration with the highest OneMeterPowerLevel, or the default when none is
		/// set, takes the RSSI at the out-of-range distance, and returns its magnitude plus the
		/// margin. For example, -90 gives 91, while -120 gives 121, which is clamped to 99.
		/// </summary>
		protected virtual UInt32 GetMaxRssiFilter()
		{
			uint maxRssi = 0;

			RssiFilterConfiguration? rssiFilterConfiguration = this.readerFilterConfigurations.Any()
				? this.readerFilterConfigurations.OrderByDescending(m => m.Value.OneMeterPowerLevel).First().Value
				: null;

			if (rssiFilterConfiguration == null)
			{
				rssiFilterConfiguration = this.DefaultReaderFilterConfiguration;
			}

			var rssiDistance = new RssiDistanceCalculator(rssiFilterConfiguration);

			Int32 outOfRangeRssi = rssiDistance.GetApproximateRssi(RssiDistanceCalculator.OUT_OF_RANGE_DISTANCE);

			// To prevent wraparound when abusing the reader filter when it is set to a weird value.
			maxRssi = (uint)(Math.Abs(outOfRangeRssi) + BluetoothReader.RSSI_FILTER_MARGIN);

			if (maxRssi > MAX_RSSI_VALUE)
			{
				maxRssi = MAX_RSSI_VALUE;
			}

			return maxRssi;
		}
	}
}
