using BraviTra.Core.Classes;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Providers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BraviTra.Core.Models;

/// <summary>
/// Times one proximity telemetry session across all rows, mirrors it to local storage and queues
/// server calls through one save queue.
/// </summary>
public class ProximitySession
{
	private ProximityViewModel? viewModel;
	private TelemetrySession? telemetrySession;
	private ProximitySessionManager? proximitySessionManager;
	private SaveQueueManager<TelemetrySession>? saveQueueManager;
	private TaskCompletionSource<bool>? onServerConnectedTCS;

	private static ILogger log => LogHelper.GetLogger<ProximitySession>();

	public StopwatchViewModel SessionStopwatch { get; } = new();

	/// <summary>
	/// Builds managers before restoring, since restoring uses the stored session and view model
	/// rows.
	/// </summary>
	public ProximitySession(ProximityViewModel proximityViewModel)
	{
		viewModel = proximityViewModel;
		proximitySessionManager = new ProximitySessionManager();
		saveQueueManager = new SaveQueueManager<TelemetrySession>();

		// If there was a stored session, restore it before we detect events
		var session = proximitySessionManager.GetSessionFromStorage();
		if (session != null)
		{
			RestoreSession(session);
		}
	}

	public async Task StartSession()
	{
		// ID starts empty until the server's add reply sets it through UpdateTelemetrySession.
		telemetrySession = new TelemetrySession
		{
			DateStarted = DateTime.UtcNow,
			ID = Guid.Empty,
			ZoneId = AppState.Instance.Zone?.ID,
		};

		// Stopwatch must run before the row loop, because HandleSessionForRow only starts rows
		// while it is running.
		SessionStopwatch.Start();

		foreach (var row in viewModel!.Rows!)
		{
			HandleSessionForRow(row);
		}

		await AddTelemetrySession().ConfigureAwait(false);
	}
	/// <summary>
	/// Closes and saves any open session first, so a reset never drops the previous session's data.
	/// </summary>
	public async Task ResetSession()
	{
		if (telemetrySession is not null)
		{
			await CompleteTelemetrySession().ConfigureAwait(false);
		}

		SessionStopwatch.Reset();

		foreach (var row in viewModel!.Rows!)
		{
			row.ResetSession();
		}

		await StartSession().ConfigureAwait(false);
	}

	public async Task StopSession()
	{
		// Stops timing before completing, so the saved end time follows the stopped rows.
		SessionStopwatch.Stop();

		foreach (var row in viewModel!.Rows!)
		{
			row.StopSession();
		}

		if (telemetrySession is not null)
		{
			await CompleteTelemetrySession().ConfigureAwait(false);
		}
	}


	/// <summary>
	/// Skips a sensor already listed by ID, or by the same serial number and asset type, so each is
	/// recorded once.
	/// </summary>
	public void AddSensorToTelemetrySession(Sensor sensor, Measurement initialMeasurement)
	{
		if (telemetrySession!.Assets!.Any(m => m.AssetId == sensor.ID || (m.SerialNo == sensor.SerialNo && m.AssetTypeId == sensor.AssetTypeId)) == false)
		{
			// Type names are kept so a derived Measurement survives a later round-trip.
			var serializedInitialMeasurement = JsonConvert.SerializeObject(initialMeasurement, typeof(Measurement),
				new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
			var relationship = new AssetTelemetrySessionRelationship
			{
				AssetId = sensor.ID,
				SerialNo = sensor.SerialNo,
				AssetTypeId = sensor.AssetTypeId,
				InitialMeasurementJson = serializedInitialMeasurement
			};

			telemetrySession!.Assets!.Add(relationship);
		}
	}

	/// <summary>
	/// Does nothing while the stopwatch is stopped, so rows only join a running session.
	/// </summary>
	public void HandleSessionForRow(ProximityRowViewModel row)
	{
		if (SessionStopwatch!.IsRunning == true)
		{
			row.StartSession();
			AddSensorToTelemetrySession(row.Sensor!, row.CurrentSessionMeasurement!);
		}
	}

	public async Task SaveSessionIfRunning()
	{
		if (SessionStopwatch!.IsRunning == true)
		{
			await SaveTelemetrySession().ConfigureAwait(false);
		}
	}

	/// <summary>
	/// Async void, so all errors are caught and logged here and none can leave the method.
	/// </summary>
	public async void OnServerConnected()
	{
		try
		{
			if (telemetrySession != null)
			{
				// Create a task that the add or save session calls can wait on
				onServerConnectedTCS = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
				await saveQueueManager!.AddRequestAsync(() => viewModel!.Client!.AddOrSaveTelemetrySessionOnReconnect(telemetrySession),
					onServerConnectedTCS, UpdateTelemetrySession).ConfigureAwait(false);
			}
		}
		catch (Exception ex)
		{
			log.Error("An error occurred when adding or saving a telemetry session when the server connected.", ex);
		}
	}

	/// <summary>
	/// Saves before clearing the field and storage, since the save copies and stores the current
	/// session.
	/// </summary>
	private async Task CompleteTelemetrySession()
	{
		telemetrySession!.DateEnded = DateTime.UtcNow;
		await SaveTelemetrySession().ConfigureAwait(false);
		telemetrySession = null;
		proximitySessionManager!.ClearStoredSession();
	}

	/// <summary>
	/// Takes the server ID only when start times match, so a reply for an older session cannot
	/// relabel the current one.
	/// </summary>
	private void UpdateTelemetrySession(TelemetrySession session)
	{
		if (telemetrySession!.DateStarted == session.DateStarted)
		{
			telemetrySession.ID = session.ID;
		}

		if (onServerConnectedTCS != null)
		{
			// Clearing it lets later add or save calls go ahead without waiting again.
			onServerConnectedTCS = null;
		}
	}

	private async Task AddTelemetrySession()
	{
		// When offline, nothing is queued but the session is still stored locally so it can be
		// sent on reconnect.
		if (viewModel!.ServerStatus == Net.ServerStatus.Connected)
		{
			if (onServerConnectedTCS != null)
			{
				// Wait for the OnServerConnectedTCS to complete before attempting to add the session
				// This will prevent a duplicate session from being created on the server
				await onServerConnectedTCS.Task.ConfigureAwait(false);
			}

			// Have to queue the copy, as the original gets mutated from it's session
			var session = GetTelemetrySessionCopy();
			await saveQueueManager!.AddRequestAsync(() => viewModel.Client!.AddTelemetrySession(session),
				null, UpdateTelemetrySession).ConfigureAwait(false);
		}

		proximitySessionManager!.UpdateStoredSession(telemetrySession);
	}

	private async Task SaveTelemetrySession()
	{
		if (viewModel!.ServerStatus == Net.ServerStatus.Connected)
		{
			if (onServerConnectedTCS != null)
			{
				// Wait for the OnServerConnectedTCS to complete before attempting to save the session
				// This will prevent a saving a session with a zero guid
				await onServerConnectedTCS.Task.ConfigureAwait(false);
			}
			// Have to queue the copy, as the original gets mutated from it's session
			var session = GetTelemetrySessionCopy();
			await saveQueueManager!.AddRequestAsync(() =>
				viewModel.Client!.SaveTelemetrySession(session)).ConfigureAwait(false);
		}

		proximitySessionManager!.UpdateStoredSession(telemetrySession);
	}

	private void RestoreSession(TelemetrySession session)
	{
		telemetrySession = session;
		// Resumes timing from the stored start; a missing start gives zero elapsed time.
		var duration = DateTimeOffset.UtcNow - (session.DateStarted ?? DateTimeOffset.UtcNow);
		SessionStopwatch.Start(duration);
		foreach (var row in viewModel!.Rows!)
		{
			HandleSessionForRow(row);
		}
	}

	/// <summary>
	/// Deep copy by JSON round-trip so queued requests keep the state as it was when queued.
	/// </summary>
	private TelemetrySession GetTelemetrySessionCopy()
	{
		// Create a json serialzer settings to allow for keeping of polymorphic object data in our json string
		var serializerSettings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.All
		};
		// Have to queue the copy, as the original gets mutated from it's session
		var serializedSession = JsonConvert.SerializeObject(telemetrySession, serializerSettings);
		var session = JsonConvert.DeserializeObject<TelemetrySession>(serializedSession, serializerSettings);

		return session;
	}
}
