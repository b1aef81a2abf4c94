using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Policies;
using Sylenix.IO.Bluetooth.BleuIo.Constants;
using Sylenix.IO.Bluetooth.BleuIo.Extensions;
using Sylenix.IO.Bluetooth.BleuIo.Internal;
using Sylenix.IO.Bluetooth.BleuIo.Reponses;
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using System.Threading.Channels;

namespace Sylenix.IO.Bluetooth.BleuIo;

/// <summary>
/// The BleuIO dongle on the reader's port: one command in flight at a time, each reply read from
/// the response channel until the caller's handler marks it complete, and every scan result
/// raised as AdvertisementReceived.
/// </summary>
public class BleuIoRadio : IBluetoothConnectability, IDisposable
{
	private static readonly TimeSpan COMMAND_TIMEOUT = TimeSpan.FromMilliseconds(1500);

	private static readonly string[] SETUP_COMMANDS =
	[
		BleuIoCommands.ECHO_OFF, BleuIoCommands.VERBOSE_ON, BleuIoCommands.CENTRAL_MODE, BleuIoCommands.SECURITY_LEVEL_UNENCRYPTED,
		BleuIoCommands.REPONSEMODE_KEYBOARD, BleuIoCommands.SHOW_RSSI, BleuIoCommands.HEX_ONLY, BleuIoCommands.DISABLE_AUTODISCOVER
	];

	private readonly BleuIoReader reader;
	private readonly BleuIoSettings settings;
	private readonly Channel<byte[]> byteChannel;
	private readonly Channel<byte[]> transmitChannel;
	private readonly ResponseProducer responseProducer = new();
	private readonly CancellationTokenSource cts = new();
	private readonly AsyncLock sendCommandLock = new();
	private readonly AsyncLock statusLock = new();
	private readonly RetryPolicy commandRetryPolicy = new(3, TimeSpan.FromMilliseconds(1000));
	private SerialPortController? serialPortController;
	private bool isReady;

	private ILogger log => LogHelper.GetLogger<BleuIoRadio>().WithFormat(reader.Port.Descriptor + " | {0}");

	public BleuIoRadio(BleuIoReader reader, BleuIoSettings settings)
	{
		this.reader = reader;
		this.settings = settings;

		var channelOptions = new BoundedChannelOptions(255)
		{
			AllowSynchronousContinuations = false,
			SingleReader = true,
			SingleWriter = true,
			FullMode = BoundedChannelFullMode.DropOldest
		};
		byteChannel = Channel.CreateBounded<byte[]>(channelOptions);
		transmitChannel = Channel.CreateBounded<byte[]>(channelOptions);

		_ = Task.Run(() => responseProducer.Process(byteChannel.Reader, cts.Token));
		_ = Task.Run(ReadScanResults);
	}

	public event EventHandler<BluetoothScanResult>? AdvertisementReceived;

	public void Dispose()
	{
		cts.Cancel();
		serialPortController?.Dispose();
	}

	/// <summary>
	/// Opens the port and sets the dongle up the first time; after that it only reports ready.
	/// Any device still connected from before is disconnected.
	/// </summary>
	public async Task<bool> WaitForRadioReady(CancellationToken token)
	{
		using (await statusLock.LockAsync(token).ConfigureAwait(false))
		{
			if (isReady)
			{
				return true;
			}

			serialPortController?.Dispose();
			serialPortController = new SerialPortController(reader.Port);
			serialPortController.Open();
			await Task.Delay(100, token).ConfigureAwait(false);
			_ = Task.Run(() => ReadLoop(serialPortController));
			_ = Task.Run(() => WriteLoop(serialPortController));

			// A scan left running from before would mix its output with the setup replies.
			await this.SendCommand(BleuIoCommands.STOP_SCAN, false, token).ConfigureAwait(false);

			var ready = true;
			foreach (var command in SETUP_COMMANDS)
			{
				ready = ready && (await this.SendCommandAndWaitForAck(command, COMMAND_TIMEOUT, false, token).ConfigureAwait(false)).Success;
			}

			if (ready && await GetConnectionStatus(false, token).ConfigureAwait(false) != null)
			{
				await DisconnectAll(false, token).ConfigureAwait(false);
			}

			isReady = ready;
			log.Info(m => m("BleuIO radio ready: {0}", ready));
			return ready;
		}
	}

	/// <summary>
	/// Sends a command and reads replies until handleResponse sets Completed, or the timeout or
	/// token ends the wait; a failed attempt is sent again (three tries in all) when withRetries is
	/// set. A null handleResponse sends without waiting. With isCommandStateRequired the reader is
	/// in its command state for the duration, which stops its scan; a handler setting
	/// ResumeScanning ends that early.
	/// </summary>
	internal async Task<CommandResponse> SendCommandWithTimeout(string command, TimeSpan? timeout, bool isCommandStateRequired,
		Func<CommandResponse, Task>? handleResponse, CancellationToken token, bool withRetries = true)
	{
		if (isCommandStateRequired)
		{
			await reader.SetInCommandState(true, token).ConfigureAwait(false);
		}

		var result = new CommandResponse();
		try
		{
			Func<Task<bool>> attempt = async () =>
			{
				result = await SendCommandOnce(command, timeout, isCommandStateRequired, handleResponse, token).ConfigureAwait(false);
				return result.Success || handleResponse == null;
			};

			if (withRetries)
			{
				await commandRetryPolicy.ExecuteAsync(attempt, token).ConfigureAwait(false);
			}
			else
			{
				await attempt().ConfigureAwait(false);
			}
		}
		finally
		{
			if (isCommandStateRequired)
			{
				await reader.SetInCommandState(false, CancellationToken.None).ConfigureAwait(false);
			}
		}

		return result;
	}

	public async Task StartScanning(uint? rssiFilter)
	{
		if (rssiFilter.HasValue)
		{
			await this.SendCommandAndWaitForAck(string.Format(BleuIoCommands.MAX_RSSI, -(int)rssiFilter.Value), COMMAND_TIMEOUT, false, cts.Token).ConfigureAwait(false);
		}

		await this.SendCommandAndWaitForAck(BleuIoCommands.START_SCAN, COMMAND_TIMEOUT, false, cts.Token).ConfigureAwait(false);
	}

	public async Task StopScanning()
	{
		await this.SendCommand(BleuIoCommands.STOP_SCAN, false, CancellationToken.None).ConfigureAwait(false);
		await Task.Delay(100).ConfigureAwait(false);
	}

	public Task StartPollScanning(ulong bluetoothAddress) =>
		this.SendCommandAndWaitForAck(string.Format(null, BleuIoCommands.SCAN_TARGET, bluetoothAddress.ToMacAddress()), COMMAND_TIMEOUT, false, cts.Token);

	public Task StopPollScanning() => StopScanning();

	/// <summary>
	/// Unpairs and drops every link; done when the dongle reports the device unpaired or
	/// disconnected.
	/// </summary>
	public async Task<bool> DisconnectAll(bool isCommandStateRequired, CancellationToken token)
	{
		var response = await SendCommandWithTimeout(BleuIoCommands.UNPAIRALL, COMMAND_TIMEOUT, isCommandStateRequired, response =>
		{
			if (response.ResponseType == ResponseType.Event && response.EventId == BleuIoEvent.DisconnectionEvent &&
				response.ResponseData is { } data && (data.Contains("\"action\":\"unpaired\"") || data.Contains("\"action\":\"disconnected\"")))
			{
				response.Completed = true;
				response.Success = true;
			}

			return Task.CompletedTask;
		}, token).ConfigureAwait(false);

		return response.Success;
	}

	/// <summary>
	/// The connection to the given address (any connection when none is given), or null when there
	/// is none.
	/// </summary>
	internal async Task<ConnectionStatusResponse?> GetConnectionStatus(bool isCommandStateRequired, CancellationToken token, ulong? bluetoothAddress = null)
	{
		ConnectionStatusResponse? status = null;
		await SendCommandWithTimeout(BleuIoCommands.GET_STATUS, COMMAND_TIMEOUT, isCommandStateRequired, response =>
		{
			if (response.Success && response.ResponseType == ResponseType.End)
			{
				response.Completed = true;
			}
			else if (response.Success && response.ResponseType == ResponseType.Reply)
			{
				if (response.Properties?.ContainsKey("noConns") == true)
				{
					response.Completed = true;
				}
				else if (JsonConvert.DeserializeObject<ConnectionStatusResponse>(response.ResponseData!) is { } connection &&
						 (!bluetoothAddress.HasValue || connection.BluetoothAddress == bluetoothAddress))
				{
					status = connection;
					response.Completed = true;
				}
			}

			return Task.CompletedTask;
		}, token).ConfigureAwait(false);

		return status;
	}

	private async Task<CommandResponse> SendCommandOnce(string command, TimeSpan? timeout, bool isCommandStateRequired,
		Func<CommandResponse, Task>? handleResponse, CancellationToken token)
	{
		var response = new CommandResponse();

		using (await sendCommandLock.LockAsync(token).ConfigureAwait(false))
		{
			// Replies left over from an earlier command are not taken for this one's.
			await responseProducer.ResponseChannelReader.Clear(token).ConfigureAwait(false);

			using var timeoutCts = timeout.HasValue ? new CancellationTokenSource(timeout.Value) : new CancellationTokenSource();
			using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token, cts.Token);
			try
			{
				await transmitChannel.Enqueue(command + BleuIoCommands.NEWLINE, linkedCts.Token).ConfigureAwait(false);

				var commandIndex = -1;
				while (handleResponse != null && !response.Completed)
				{
					response = await responseProducer.ResponseChannelReader.ReadAsync(linkedCts.Token).ConfigureAwait(false);

					// The dongle echoes the command with the index its replies carry.
					if (response.IsJsonResponse && response.ResponseType == ResponseType.Command &&
						response.Properties != null && response.Properties.TryGetValue("cmd", out var echoed) && echoed == command)
					{
						commandIndex = response.CommandIndex;
						response.Completed = false;
						continue;
					}

					if (response.IsJsonResponse && response.ResponseType is ResponseType.Reply or ResponseType.Command && response.CommandIndex != commandIndex)
					{
						response.Completed = false;
						continue;
					}

					response.Completed = false;
					await handleResponse(response).ConfigureAwait(false);

					if (response.ResumeScanning && isCommandStateRequired)
					{
						await reader.SetInCommandState(false, CancellationToken.None).ConfigureAwait(false);
					}
				}
			}
			catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested && !token.IsCancellationRequested)
			{
				response.ErrorMessage = $"Sending the '{command}' command timed out after {timeout?.TotalMilliseconds} ms.";
				response.Success = false;
			}
			catch (Exception e) when (e is not OperationCanceledException)
			{
				response.ErrorMessage = e.Message;
				response.Success = false;
			}
		}

		if (!response.Success && handleResponse != null)
		{
			log.Warn(m => m("Command {0} failed: {1}", command, response.ErrorMessage));
		}

		return response;
	}

	private async Task ReadScanResults()
	{
		while (!cts.IsCancellationRequested)
		{
			try
			{
				var scanResponse = await responseProducer.ScanChannelReader.ReadAsync(cts.Token).ConfigureAwait(false);
				var advertisement = JsonConvert.DeserializeObject<AdvertisementResponse>(scanResponse.ResponseData!);
				if (string.IsNullOrEmpty(advertisement?.addr) || string.IsNullOrEmpty(advertisement.data))
				{
					continue;
				}

				var data = new BluetoothAdvertisementData(advertisement.BluetoothAddress)
				{
					IsConnectable = advertisement.type is AdvertisementType.ConnectableUndirected or AdvertisementType.ConnectableDirected,
					TxPower = advertisement.rssi
				};
				InternalScanRecord.Update(advertisement.DataBytes, data);

				AdvertisementReceived?.Invoke(this, new BluetoothScanResult(advertisement.rssi, data, advertisement.BluetoothAddress));
			}
			catch (OperationCanceledException) when (cts.IsCancellationRequested)
			{
			}
			catch (Exception e)
			{
				log.Warn(m => m("Unable to read a scan result: {0}", e.Message));
			}
		}
	}

	private async Task ReadLoop(SerialPortController port)
	{
		var buffer = new byte[1024];
		try
		{
			int count;
			while (port.IsOpen && !cts.IsCancellationRequested && (count = await port.ReadAsync(buffer, 0, buffer.Length, cts.Token).ConfigureAwait(false)) > 0)
			{
				byteChannel.Writer.TryWrite(buffer.Take(count).ToArray());
			}
		}
		catch (Exception e) when (e is not OperationCanceledException)
		{
			log.Error(m => m("Reading from the BleuIO dongle stopped."), e);
		}
		catch (OperationCanceledException)
		{
		}
	}

	private async Task WriteLoop(SerialPortController port)
	{
		try
		{
			// A loop whose port was closed or replaced leaves the next command to the current port's loop.
			while (port.IsOpen && !cts.IsCancellationRequested
				&& await transmitChannel.Reader.WaitToReadAsync(cts.Token).ConfigureAwait(false)
				&& port.IsOpen && port == serialPortController && transmitChannel.Reader.TryRead(out var bytes))
			{
				port.Write(bytes, 0, bytes.Length);
				// A short gap, so commands do not run into each other on the dongle.
				await Task.Delay(5).ConfigureAwait(false);
			}
		}
		catch (Exception e) when (e is not OperationCanceledException)
		{
			log.Error(m => m("Writing to the BleuIO dongle stopped."), e);
		}
		catch (OperationCanceledException)
		{
		}
	}
}
