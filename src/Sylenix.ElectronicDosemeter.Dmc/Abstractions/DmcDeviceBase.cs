/*
 * Base for one connected dosemeter: it holds the connection info and serial number, declares the
 * abstract device operations, and tracks presence with a keep-alive sliding task. The constructor
 * creates that task with SlidingTaskElapsed as its callback and starts it at once through
 * KeepAlive. If the callback runs while IsConnected is true, DeviceRemoved marks the device gone,
 * disposes the task and raises Removed. Subscribers to Removed therefore hear about both a
 * keep-alive timeout and an explicit Dispose.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Units;
using QualaNor.Providers;
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Tasks;
using Sylenix.ElectronicDosemeter.Dmc.Enums;
using Sylenix.ElectronicDosemeter.Dmc.Helpers;

namespace Sylenix.ElectronicDosemeter.Dmc.Abstractions
{
	public abstract class DmcDeviceBase : IElectronicDosemeter, IDisposable
	{
		private static readonly TimeSpan KEEP_ALIVE_TIMEOUT = TimeSpan.FromSeconds(7);

		private readonly SlidingTask keepAliveSlidingTask;

		/// <summary>
		/// Starts true. DeviceRemoved sets it false and nothing in this class sets it back, so
		/// SlidingTaskElapsed can trigger a removal at most once.
		/// </summary>
		public bool IsConnected { get; private set; } = true;
		public string SerialNumber { get; }
		public IDosemeterConnectionInfo ConnectionInfo { get; }
		/// <summary>
		/// Recomputed from SerialNumber on every read, so it always follows the serial number taken
		/// from the connection info.
		/// </summary>
		public DmcModel DmcModel => DmcSerialNumberHelper.GetDmcModel(SerialNumber);
		public string DisplayName => $"DMC/{SerialNumber} ({DmcModel.ToDisplayString()})";

		public event EventHandler Removed;

		protected DmcDeviceBase(DmcConnectionInfo connectionInfo)
		{
			ConnectionInfo = connectionInfo ?? throw new ArgumentNullException(nameof(connectionInfo));
			SerialNumber = connectionInfo.SerialNo;

			keepAliveSlidingTask = new SlidingTask(SlidingTaskElapsed, KEEP_ALIVE_TIMEOUT);
			KeepAlive();
		}

		/// <summary>
		/// Each call resets the sliding task created in the constructor. The constructor's own call
		/// starts the first 7-second window.
		/// </summary>
		internal void KeepAlive()
		{
			keepAliveSlidingTask.Reset();
		}

		private void SlidingTaskElapsed()
		{
			if (IsConnected)
			{
				DeviceRemoved();
			}
		}

		internal void DeviceRemoved()
		{
			IsConnected = false;
			keepAliveSlidingTask.Dispose();
			Removed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Disposing does the same as a removal, so it also sets IsConnected false and raises
		/// Removed.
		/// </summary>
		public void Dispose()
		{
			DeviceRemoved();
		}

		public override string ToString()
		{
			return DisplayName;
		}

		public abstract Task<EpdIssueReturnResponse> Configure(ConfigureOptions options, DateTimeOffset? clock, SensorSettings settings, CancellationToken token);
		public abstract Task<GetConfigurationStatusResponse> GetConfigurationStatus(CancellationToken cancellationToken);
		public abstract GetSupportedFeaturesResponse GetSupportedFeatures();
		public abstract Task<EpdIssueReturnResponse> Issue(string wearerId, string wearerName, string activityCode, SensorSettings settings, CancellationToken token, byte? zoneId = null, Unit<DoseRate> doseRateUnit = null);
		public abstract Task<SensorResult> Read(CancellationToken token);
		public abstract Task ReadDoseProfile(DateTime startTime, DateTime endTime, DateTime readTime, TimeSpan timeOffset, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, Func<double, Task> onProgressPercent, CancellationToken cancellationToken);
		public abstract Task<EpdIssueReturnResponse> Return(CancellationToken token);
		public abstract Task SetAccessLevel(byte levelId, string password, CancellationToken token);
		public abstract Task<EpdIssueReturnResponse> SetCalibrationDueDate(DateTime calibrationDueDate, CancellationToken token, byte? accessLevel = null, string password = null);
		public abstract Task StartDisplayTest(CancellationToken token, int? testDuration);
		public abstract Task Transfer(SensorSettings settings, CancellationToken token, bool setThresholds = false);
	}
}
