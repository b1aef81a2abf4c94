/*
 * Shared base for readers that exchange bytes with dosemeters over a serial port.
 * SerialPort_DataReceived drains the port into receiveStream, and StartWriteTask writes whatever
 * is queued on transmitStream to the port. Polling runs through the abstract
 * DiscoverySlidingTaskElapsed on a sliding task. Reader state is a flag set changed only through
 * AddState and RemoveState; these raise StateChanged, which WaitForStateChange awaits. A session
 * holds one device in Epd, and that device's Removed event is what clears the InSession flag.
 */
using System;
using System.Text;
using System.Linq;
using System.Data.HashFunction.CRC;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Tasks;
using Sylenix.IO.Ports.ComPort;
using Sylenix.IO.Ports.Interfaces;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.ElectronicDosemeter.Dmc;
using Sylenix.ElectronicDosemeter.Dmc.Enums;
using Sylenix.ElectronicDosemeter.Dmc.Discovery;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using QualaNor.Providers.IO;

namespace Sylenix.ElectronicDosemeter.Dmc.Abstractions
{
	public abstract class DmcReaderBase<TDmcDevice> : ElectronicDosemeterReader<TDmcDevice, DmcConnectionInfo>
		where TDmcDevice : DmcDeviceBase
	{
		/// <summary>
		/// Sets the size of both byte buffers and the capacity of both channel streams, so one
		/// serial read never takes more than this.
		/// </summary>
		protected const int MAX_FRAME_LENGTH = 4096;
		/// <summary>
		/// Interval handed to the discovery-and-polling sliding task, together with
		/// DiscoverySlidingTaskElapsed.
		/// </summary>
		protected static readonly TimeSpan MINIMUM_POLL_INTERVAL = TimeSpan.FromMilliseconds(2000);
		/// <summary>
		/// Takes the first type that DmcSensorType lists. First throws if that list is empty, which
		/// fails initialisation of this type.
		/// </summary>
		protected static readonly SensorType DMC_SENSOR_TYPE = new DmcSensorType().SensorTypes.First();

		protected event EventHandler StateChanged;

		protected abstract void DiscoverySlidingTaskElapsed();
		protected abstract TDmcDevice NewDevice(DmcConnectionInfo dmcConnectionInfo);

		public static byte[] DMC_READER_CONFIG_MESSAGE = { 0x0A, 0x30, 0x31, 0x34, 0x30, 0x35, 0x36, 0x33, 0x30, 0x0D }; // Contains '\n01405630'

		private readonly byte[] readBuffer = new byte[MAX_FRAME_LENGTH];
		protected readonly byte[] writeBuffer = new byte[MAX_FRAME_LENGTH];

		protected readonly ISerialPort serialPort;
		protected readonly ChannelStream receiveStream;
		protected readonly ChannelStream transmitStream;
		protected readonly AsyncLock sequentialWriteLock;
		protected readonly CancellationTokenSource cts;
		protected readonly SlidingTask discoveryAndPollingTask;
		/// <summary>
		/// Builds a logger that prefixes each message with the port descriptor; it is evaluated
		/// again on every access.
		/// </summary>
		protected ILogger log => LogHelper.GetLogger<DmcReaderBase<TDmcDevice>>().WithFormat($"{this.Port.Descriptor} | {{0}}");

		protected DmcReaderBase(Port port, ISerialPort serialPort)
		{
			Port = port ?? throw new ArgumentNullException(nameof(port), "Port cannot be null.");
			this.serialPort = serialPort ?? throw new ArgumentNullException(nameof(serialPort), "Serial port cannot be null.");

			this.cts = new CancellationTokenSource();
			receiveStream = new ChannelStream(null, MAX_FRAME_LENGTH);
			transmitStream = new ChannelStream(null, MAX_FRAME_LENGTH);

			sequentialWriteLock = new AsyncLock();
			discoveryAndPollingTask = new SlidingTask(DiscoverySlidingTaskElapsed, MINIMUM_POLL_INTERVAL);
		}

		/// <summary>
		/// Holds 1 while a data-received handler is running and 0 otherwise. It is set with
		/// Interlocked.Exchange so only one handler reads the port at a time.
		/// </summary>
		private int isInReceiveHandler;

		private DmcReaderState state;

		protected DmcReaderState State { get => state; private set => state = value; }

		public Port Port { get; protected set; }

		public TDmcDevice Epd { get; protected set; }

		/// <summary>
		/// Acts only when the value differs, so StateChanged is raised once per real transition and
		/// never for a repeated identical state.
		/// </summary>
		protected void SetState(DmcReaderState newState)
		{
			var oldState = this.State;
			if (oldState != newState)
			{
				log.Debug(m => m("Changing state from {0} to {1}...", oldState, newState));
				this.State = newState;
				log.Debug(m => m("Changed state from {0} to {1}.", oldState, newState));
				this.StateChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Exceptions from EpdDiscovered subscribers are logged and swallowed, so a failing handler
		/// does not propagate into the caller's discovery work.
		/// </summary>
		protected virtual void InvokeEpdDiscovered(string serialNumber, DmcModel dmcModel)
		{
			var dmcConnectionInfo = new DmcConnectionInfo(this.ID, DMC_SENSOR_TYPE, serialNumber, dmcModel);
			var ea = new DmcDiscoveredEventArgs(dmcConnectionInfo);
			try
			{
				this.OnEpdDiscovered(ea);
			}
			catch (Exception ex)
			{
				log.Error(m => m("An error occurred when invoking the EpdDiscovered event on {0}.", serialPort.PortName), ex);
			}
		}

		/// <summary>
		/// Completes synchronously. The new device is subscribed to Removed, so its later removal
		/// clears InSession and Epd through OnEpdRemoved.
		/// </summary>
		public override Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token)
		{
			if (!(connectionInfo is DmcConnectionInfo dmcConnectionInfo))
				throw new ArgumentException("Connection information is not a DmcConnectionInfo", nameof(connectionInfo));

			// Replace EPD with newly registered device...
			// The old device's removal clears InSession, so the flag is set only after it.
			Epd?.DeviceRemoved();
			AddState(DmcReaderState.InSession);
			var dmcDevice = this.Epd = this.NewDevice(dmcConnectionInfo);
			// Subscribe to removed event...
			dmcDevice.Removed += OnEpdRemoved;

			return Task.FromResult<IElectronicDosemeter>(dmcDevice);
		}

		/// <summary>
		/// Runs the OnSessionEnding hook first. With waitForRemoval false, the device is marked
		/// removed at once, and if this reader is subscribed, OnEpdRemoved clears InSession.
		/// Otherwise the call waits until the device's Removed event clears InSession or cts is
		/// cancelled.
		/// </summary>
		public override async Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep deviceBeep = DosemeterBeep.Off, bool waitForRemoval = true)
		{
			if (!(device is TDmcDevice dmc))
				throw new ArgumentException($"Device is not a {typeof(TDmcDevice).Name}.", nameof(device));

			await OnSessionEnding(dmc, token, deviceBeep, waitForRemoval).ConfigureAwait(false);

			if (!waitForRemoval)
				dmc.DeviceRemoved();
			else if (this.State.HasFlag(DmcReaderState.InSession))
			{
				log.Debug(m => m("Waiting for DMC/{0} to be removed...", dmc.SerialNumber));
				await WaitForStateChange(state => !state.HasFlag(DmcReaderState.InSession)).ConfigureAwait(false);
			}
		}

		protected virtual Task OnSessionEnding(TDmcDevice dmc, CancellationToken token, DosemeterBeep deviceBeep, bool waitForRemoval)
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Completes when onlyForState holds, either right after subscribing or at a StateChanged
		/// event, or when cts is cancelled. The result is discarded, so callers cannot tell these
		/// cases apart. RunContinuationsAsynchronously keeps the awaiting code from running inline
		/// inside the StateChanged invocation.
		/// </summary>
		protected async Task WaitForStateChange(Func<DmcReaderState, bool> onlyForState)
		{
			var waitForStateChange = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			using (cts.Token.Register(() => waitForStateChange.TrySetResult(false)))
			{
				EventHandler eventHandler = (sender, e) =>
				{
					if (onlyForState(this.State))
						waitForStateChange.TrySetResult(true);
				};

				try
				{
					// Subscribing before the initial check means a change that lands between the
					// check and the subscription is not missed.
					this.StateChanged += eventHandler;
					// check for a pre-existing value so caller does not have to wait if the state already matches...
					if (onlyForState(this.State))
						waitForStateChange.TrySetResult(true);
					await waitForStateChange.Task.ConfigureAwait(false);
				}
				finally
				{
					this.StateChanged -= eventHandler;
				}
			}
		}

		/// <summary>
		/// Example: with InDiscovery set (1), adding InSession gives 3. Adding a flag that is
		/// already present leaves the value unchanged and raises nothing.
		/// </summary>
		protected void AddState(DmcReaderState state)
		{
			var newState = this.State | state;
			this.SetState(newState);
		}

		/// <summary>
		/// Clears only the given bits. From 3, removing InDiscovery leaves InSession (2).
		/// </summary>
		protected void RemoveState(DmcReaderState state)
		{
			var newState = this.State & ~state;
			this.SetState(newState);
		}

		/// <summary>
		/// Senders of other types are ignored. The handler is detached before Dispose because
		/// Dispose calls DeviceRemoved, which raises Removed again. State and Epd are cleared only
		/// when the sender's serial number matches the current Epd.
		/// </summary>
		protected virtual void OnEpdRemoved(object sender, EventArgs e)
		{
			if (sender is TDmcDevice dmc)
			{
				// unsubscribe from event..
				dmc.Removed -= OnEpdRemoved;

				if (this.Epd.SerialNumber == dmc.SerialNumber)
				{
					log.Debug(m => m("EpdRemoved: Ending session for DMC/{0} on {1}.", dmc.SerialNumber, Port.Descriptor));
					this.RemoveState(DmcReaderState.InSession);
					this.Epd = null;
				}
				try
				{
					dmc.Dispose();
				}
				catch (Exception ex)
				{
					log.Error(m => m("Error whilst disposing of DMC with serial {0}.", dmc.SerialNumber), ex);
				}
			}
		}
		/// <summary>
		/// Only clears the InDiscovery flag, raising StateChanged if it was set.
		/// </summary>
		public override Task StopDiscovery(CancellationToken cancellationToken)
		{
			RemoveState(DmcReaderState.InDiscovery);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Only sets the InDiscovery flag, raising StateChanged if it was clear.
		/// </summary>
		public override Task StartDiscovery(CancellationToken cancellationToken)
		{
			AddState(DmcReaderState.InDiscovery);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Runs until token is cancelled. The inner loop writes every chunk that ReadAsync returns
		/// straight to the port, and after a zero-length read the outer loop starts reading again.
		/// Because the method is async void, every exception is caught here, and any error other
		/// than cancellation ends the loop after logging.
		/// </summary>
		protected virtual async void StartWriteTask(ChannelStream transmitStream, CancellationToken token)
		{
			try
			{
				log.Debug(m => m("Started sending data loop on {0}...", serialPort.PortName));
				while (!token.IsCancellationRequested)
				{
					int bytesRead;
					while ((bytesRead = await transmitStream.ReadAsync(writeBuffer, 0, writeBuffer.Length, token).ConfigureAwait(false)) != 0)
					{
						log.Trace(m => m("Writing bytes to serial: {0}", writeBuffer.Take(bytesRead)));
						serialPort.Write(writeBuffer, 0, bytesRead);
					}
				}
				log.Debug(m => m("Finished sending data loop on {0}.", serialPort.PortName));
			}
			catch (OperationCanceledException) when (token.IsCancellationRequested)
			{
				log.Debug(m => m("Cancelled sending data loop on {0}.", serialPort.PortName));
			}
			catch (Exception ex)
			{
				log.Error(m => m("An error occurred when writing to {0}.", serialPort.PortName), ex);
			}
		}

		/// <summary>
		/// An overlapping call returns at once instead of waiting. The running loop repeats until
		/// BytesToRead reports nothing or Read returns no bytes.
		/// </summary>
		protected virtual void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			if (Interlocked.Exchange(ref isInReceiveHandler, 1) == 1)
				return;

			try
			{
				var serial = (ISerialPort)sender;

				if (e.EventType == SerialData.Chars)
				{
					while (true)
					{
						var toRead = serial.BytesToRead;

						if (toRead <= 0)
							break;

						var bufferLeft = readBuffer.Length;

						// Each pass reads into the start of readBuffer, asking for at most its
						// full length. With 5000 bytes pending it asks for 4096, then for the
						// remainder on the next pass.
						var copyAmount = Math.Min(toRead, bufferLeft);

						var bytesRead = serial.Read(readBuffer, 0, copyAmount);

						if (bytesRead <= 0)
							break;

						log.Trace(m => m("We received data: {0}", readBuffer.Take(bytesRead)));

						receiveStream.Enqueue(readBuffer, bytesRead);
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(m => m("An error occurred when handling the data received event."), ex);
			}
			finally
			{
				// Reset in finally so that an exception in the loop cannot lock out every later
				// handler.
				Volatile.Write(ref isInReceiveHandler, 0);
			}
		}

		/// <summary>
		/// Returns true when the bytes, read as ASCII, contain '~'. Null input gives false.
		/// </summary>
		protected bool IsLdm320Response(byte[] response)
		{
			if (response != null)
			{
				var responseASCII = Encoding.ASCII.GetString(response);
				if (responseASCII.Contains('~'))
				{
					return true;
				}
			}
			return false;
		}
	}
}
